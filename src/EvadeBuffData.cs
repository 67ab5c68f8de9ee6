/*
 * Defines a buff asset that raises the evade chance on the owner's defend component while applied,
 * and reverses the same increment on removal.
 */
using UnityEngine;

namespace ZenroTia
{
    [CreateAssetMenu(fileName ="EvadBuff_Tier1",menuName ="Buff/EvadBuff")]
    public class EvadeBuffData : BuffData
    {
        public float increaseEvade = 10;

        public override void OnAddedTo(UnitActor _owner)
        {
            _owner.defendComponent.evadeChance += increaseEvade;
        }

        public override void OnRemoveFrom(UnitActor _owner)
        {
            _owner.defendComponent.evadeChance -= increaseEvade;
        }

    }


}
