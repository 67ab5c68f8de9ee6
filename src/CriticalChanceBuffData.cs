/*
 * Defines a buff asset that raises its owner's attack critical chance by a fixed amount when
 * added, and subtracts the same amount when removed.
 */
using UnityEngine;

namespace ZenroTia
{
    [CreateAssetMenu(fileName = "Critical Chance Buff",menuName ="Buff/Criticla chance")]
    public class CriticalChanceBuffData : BuffData
    {
        public float criticalChance = 20;
        public override void OnAddedTo(UnitActor _owner)    
        {
            _owner.attackComponent.criticalChance += criticalChance;
        }

        public override void OnRemoveFrom(UnitActor _owner)
        {
            _owner.attackComponent.criticalChance -= criticalChance;
        }
    }
}
