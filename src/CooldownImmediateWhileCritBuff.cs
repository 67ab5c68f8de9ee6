/*
 * Buff asset that leaves the owner untouched. When added, it raises a global game event with its
 * cooldown-reduction-on-crit value. When removed, it raises the event with the negated value.
 */
using UnityEngine;

namespace ZenroTia
{
	[CreateAssetMenu(fileName = "reduce cooldown on crit", menuName = "Buff/Reduce Cooldown on crit")]
	public class CooldownImmediateWhileCritBuff : BuffData
    {
        public float cooldownReduceOnCrit = 0.1f;

        public CooldownImmediateWhileCritBuff() { }

        public override void OnAddedTo (UnitActor _owner)
		{
            Model.instance.gameEvent.onIncreaseCooldownImmediateOnCrit.Invoke(cooldownReduceOnCrit);
        }

        public override void OnRemoveFrom(UnitActor _owner)
        {
            Model.instance.gameEvent.onIncreaseCooldownImmediateOnCrit.Invoke(-cooldownReduceOnCrit);
        }
	}
}
