/*
 * Defines a buff asset that adds a fixed amount to the owner's critical damage when added, and
 * takes the same amount back when removed.
 */
using UnityEngine;

namespace ZenroTia
{
    [CreateAssetMenu(fileName ="Critical Damage",menuName ="Buff/Critical Damage")]
    public class CriticalDamageBuff : BuffData
    {
        public float addAmount = 1.5f;
        public override void OnAddedTo(UnitActor _owner)
        {
            _owner.attackComponent.criticalDamage += addAmount;
        }
        public override void OnRemoveFrom(UnitActor _owner)
        {
            _owner.attackComponent.criticalDamage -= addAmount;
        }
    }
}
