/*
 * Buff asset that adds its per-combo damage to the owner's attack component when added and
 * subtracts it on removal, so copies stack additively.
 */
using UnityEngine;

namespace ZenroTia
{
	[CreateAssetMenu(fileName = "Combo damage buff", menuName = "Buff/Combo Damage")]
	public class AddPowerPerComboBuffData : BuffData
    {
        public float damagePerCombo = 0.7f;

		public AddPowerPerComboBuffData() : base(){ }

		public override void OnAddedTo (UnitActor _owner)
		{
			_owner.attackComponent.damagePerCombo += damagePerCombo;
		}

		public override void OnRemoveFrom (UnitActor _owner)
		{
			_owner.attackComponent.damagePerCombo -= damagePerCombo;
		}
	}
}
