/*
 * Defines a buff asset that adds to manaChargePerHitedDamage on the owner's ManaComponent, which
 * must already exist, and subtracts the same amount on removal.
 */
using UnityEngine;

namespace ZenroTia
{
    [CreateAssetMenu(fileName ="HitChargeCombo_Tier1",menuName ="Buff/Hit Mana")]
    public class GainManaWhenHitBuffData : BuffData
    {
        public int addChargePerHit = 10;

        public override void OnAddedTo(UnitActor _owner)
        {
            ManaComponent _manaComponent = _owner.GetComponent<ManaComponent>();
            _manaComponent.manaChargePerHitedDamage += addChargePerHit;
        }

        public override void OnRemoveFrom(UnitActor _owner)
        {
            ManaComponent _manaComponent = _owner.GetComponent<ManaComponent>();
            _manaComponent.manaChargePerHitedDamage -= addChargePerHit;
        }
    }
}
