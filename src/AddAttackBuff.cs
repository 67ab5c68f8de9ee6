/*
 * Buff asset that raises the owner's AttackComponent attack power by amount when added and lowers
 * it by the same amount when removed, so an add followed by a remove cancels out.
 */
using UnityEngine;

namespace ZenroTia{
    [CreateAssetMenu(fileName = "Add Attack Buff", menuName = "Buff/Attack Buff")]
    public class AddAttackBuff : BuffData{
        public float amount = 10f;
        public override void OnAddedTo(UnitActor _owner){
            var attackComponent = _owner.GetComponent<AttackComponent>();
            attackComponent.attackPower += amount;
        }
        public override void OnRemoveFrom(UnitActor _owner){
           var attackComponent = _owner.GetComponent<AttackComponent>();
           attackComponent.attackPower -= amount; 
        }
    }
}
