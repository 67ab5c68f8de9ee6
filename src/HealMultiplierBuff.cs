/*
 * Defines a buff asset that sets the owner's heal multiplier outright instead of adding to it, and
 * resets it to 1 on removal, even if another such buff remains.
 */
using UnityEngine;

namespace ZenroTia
{
    [CreateAssetMenu(fileName ="HealMultiplier",menuName ="Buff/HealMultiplier")]
    public class HealMultiplierBuff : BuffData
    {
        public float multiplier = 2;
        public override void OnAddedTo(UnitActor _owner)
        {
            _owner.hpComponent.healMultiplier = multiplier;
        }

        public override void OnRemoveFrom(UnitActor _owner)
        {
            _owner.hpComponent.healMultiplier = 1;
        }
    }
}
