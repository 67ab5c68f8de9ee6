/*
 * Buff asset that raises max HP and current HP by the same amount when added, and on removal
 * lowers max HP again while keeping HP in range.
 */
using UnityEngine;

namespace ZenroTia
{
	[CreateAssetMenu(fileName = "HP Buff", menuName = "Buff/HPBuffData")]
	public class AddHPBuffData : BuffData
    {
        public int amount;
		public AddHPBuffData() : base(){ }

		public override void OnAddedTo (UnitActor _owner)
		{
            var hpComponent = _owner.hpComponent;
            hpComponent.maxHP += amount;
            hpComponent.hp += amount;
        }

		public override void OnRemoveFrom (UnitActor _owner)
		{
			var hpComponent = _owner.hpComponent;
            hpComponent.maxHP -= amount;
            // Max HP is floored at 1 and HP is then capped to it. For example, maxHP 120, hp 110
            // and amount 20 give maxHP 100 and hp 100.
            hpComponent.maxHP = Mathf.Max(hpComponent.maxHP, 1);
            hpComponent.hp = Mathf.Min(hpComponent.hp, hpComponent.maxHP);
		}
	}
}
