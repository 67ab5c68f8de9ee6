/*
 * Buff asset that makes sure the owner has an ArmorBreakComponent, attaching one when absent, and
 * adds its armor-break power to it. Removal takes that power back off.
 */
using UnityEngine;

namespace ZenroTia
{
	[CreateAssetMenu(fileName = "Armor Break Buff_Tier1", menuName = "Buff/ArmorBreak")]
	public class ArmorBreakBuff : BuffData
    {
        public float armorBreakPower = 0.5f;
		public ArmorBreakBuff() : base(){ }

		public override void OnAddedTo (UnitActor _owner)
		{
			var component =  _owner.GetComponent<ArmorBreakComponent>();
			if(component == null)
			{
				component = _owner.gameObject.AddComponent<ArmorBreakComponent>();
			}
			component.armorBreakPower += armorBreakPower;
		}

		public override void OnRemoveFrom (UnitActor _owner)
		{
			var component =  _owner.GetComponent<ArmorBreakComponent>();
			// A component is attached here too, so the subtraction and clamp below always have a
			// target.
			if(component == null)
			{
				component = _owner.gameObject.AddComponent<ArmorBreakComponent>();
			}
            component.armorBreakPower -= armorBreakPower;
            // Power is floored at 0, so removing more than is held leaves 0 rather than a negative
            // value. For example, 0.3 minus 0.5 gives 0.
            component.armorBreakPower = Mathf.Max(0, component.armorBreakPower);
        }
	}
}
