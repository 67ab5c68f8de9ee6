/*
 * Buff asset that adds increaseMultiplier to the owner's damage multiplier when added and
 * subtracts it when removed. The change is additive, so two stacked copies with the default 2
 * raise the multiplier by 4 in total.
 */
using UnityEngine;

namespace ZenroTia{
    [CreateAssetMenu(fileName = "Attack multiplier buff", menuName = "Buff/Attack Multiplier")]
    public class AddAttackMultiplierBuff : BuffData
    {
        public float increaseMultiplier = 2;

        public override void OnAddedTo(UnitActor _owner)
        {
           _owner.attackComponent.damageMultiplier += increaseMultiplier; 
        }

        public override void OnRemoveFrom(UnitActor _owner)
        {
            _owner.attackComponent.damageMultiplier -= increaseMultiplier;
        }
    }
}
