/*
 * Defines a buff asset that adds a life-steal percentage and a flat amount for critical hits to
 * the owner's LifeStealComponent, and creates that component when it is missing.
 */
using UnityEngine;

namespace ZenroTia
{
    [CreateAssetMenu(fileName = "Life Steal_Buff", menuName = "Buff/LifeSteal")]
    public class LifeStealBuffData : BuffData
    {
        public int lifeStealOnCritical; // how much life will be steal on Critical
        public float lifeStealPercentage = 0.1f; // how much life will be steal

        public override void OnAddedTo(UnitActor _owner)
        {
            // GetComponent gives null when the component is absent, so the first such buff
            // attaches the component and later ones stack their values onto it.
            LifeStealComponent _lifeStealComponent = _owner.GetComponent<LifeStealComponent>();
            if(_lifeStealComponent == null)
            {
                _lifeStealComponent = _owner.gameObject.AddComponent<LifeStealComponent>();
            }
            _lifeStealComponent.lifeStealPercentage += lifeStealPercentage;
            _lifeStealComponent.lifeStealOnCritical += lifeStealOnCritical;
        }
        public override void OnRemoveFrom(UnitActor _owner)
        {
            // Removal subtracts exactly what was added, so stacked buffs unwind one at a time.
            LifeStealComponent _lifeStealComponent = _owner.GetComponent<LifeStealComponent>();
            _lifeStealComponent.lifeStealPercentage -= lifeStealPercentage;
            _lifeStealComponent.lifeStealOnCritical -= lifeStealOnCritical;
        }
    }
}
