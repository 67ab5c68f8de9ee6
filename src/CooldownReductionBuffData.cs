/*
 * Buff asset that broadcasts its cooldown speed through the model's game event when added and the
 * negated value when removed. For example, 0.25 and then -0.25 sum to zero.
 */
using UnityEngine;

namespace ZenroTia
{
    [CreateAssetMenu(fileName = "cooldown speed buff", menuName = "Buff/Cooldown Reduction")]
    public class CooldownReductionBuffData : BuffData
    {
        public float cooldownSpeed = 0.25f;
        public CooldownReductionBuffData() : base() { }

        public override void OnAddedTo(UnitActor _owner)
        {
            Model.instance.gameEvent.onIncreaseCooldownReduction.Invoke(cooldownSpeed);
        }

        public override void OnRemoveFrom(UnitActor _owner)
        {
            Model.instance.gameEvent.onIncreaseCooldownReduction.Invoke(-cooldownSpeed);
        }
    }
}
