/*
 * Buff asset that adds increaseDefendPower to the owner's defendComponent when added and subtracts
 * the same amount when removed. With the default 10, an add followed by a remove leaves
 * defendPower unchanged.
 */
using UnityEngine;

namespace ZenroTia{
    [CreateAssetMenu(fileName = "defend buff_Tier1", menuName = "Buff/Add Defend")]
    public class AddDefendBuffData : BuffData{
        public float increaseDefendPower = 10f;
        public override void OnAddedTo(UnitActor _owner){
            var defendComponent = _owner.defendComponent;
            defendComponent.defendPower += increaseDefendPower;
        }

        public override void OnRemoveFrom(UnitActor _owner){
            var defendComponent = _owner.defendComponent;
            defendComponent.defendPower -= increaseDefendPower;
        }
    }
}
