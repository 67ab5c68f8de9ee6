/*
 * Defines a buff asset that adds a factor to the defendPerTotalDamage value on the owner's defend
 * component, and subtracts the same factor on removal.
 */
using UnityEngine;

namespace ZenroTia
{
    [CreateAssetMenu(fileName ="Defend per totaldamage",menuName ="Buff/DefendPerTotalDamage")]
    public class ExtraDefendFromTotalDamageBuff : BuffData
    {
        public float defendPercentage = 0.008f;
        public override void OnAddedTo(UnitActor _owner)
        {
            _owner.defendComponent.defendPerTotalDamage += defendPercentage;
        }

        public override void OnRemoveFrom(UnitActor _owner)
        {
            _owner.defendComponent.defendPerTotalDamage -= defendPercentage;
        }
    }

}
