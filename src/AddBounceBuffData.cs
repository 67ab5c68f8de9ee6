/*
 * Buff asset that changes the owner's bounce count by addBounceNumber, creating a
 * BounceNumberComponent on the owner if it has none.
 */
using UnityEngine;

namespace ZenroTia{
    [CreateAssetMenu(fileName = "Bounce Buff_Tier", menuName = "Buff/Bounce Buff")]
    public class AddBounceBuffData : BuffData{
        public int addBounceNumber = 5;

        public override void OnAddedTo(UnitActor _owner)
        {
            var bounceNumberComponent = _owner.GetComponent<BounceNumberComponent>();
            // The owner may lack the component, so it is added on first use, and later buffs stack
            // onto that same component.
            if(bounceNumberComponent == null){
               bounceNumberComponent = _owner.gameObject.AddComponent<BounceNumberComponent>();
            }
            bounceNumberComponent.bounceNumber += addBounceNumber;
        }

        public override void OnRemoveFrom(UnitActor _owner)
        {
            var bounceNumberComponent = _owner.GetComponent<BounceNumberComponent>();
            // Removal also adds the component when it is missing, so the subtraction always has a
            // target.
            if(bounceNumberComponent == null){
               bounceNumberComponent = _owner.gameObject.AddComponent<BounceNumberComponent>();
            }
            bounceNumberComponent.bounceNumber -= addBounceNumber;
        }
    }
}
