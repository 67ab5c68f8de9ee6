/*
 * Buff asset that adds its per-second regeneration (default 3) to the owner's HP component while
 * held and subtracts the same amount on removal.
 */
using UnityEngine;

namespace ZenroTia
{
	[CreateAssetMenu(fileName = "Auto Regend", menuName = "Buff/Regend")]
	public class AutoRegendBuffData : BuffData
    {
        public float regendPerSecond = 3;
		public AutoRegendBuffData() : base(){ }

		public override void OnAddedTo (UnitActor _owner)
		{
            _owner.hpComponent.regendPersecond += regendPerSecond;
        }

		public override void OnRemoveFrom (UnitActor _owner)
		{
			_owner.hpComponent.regendPersecond -= regendPerSecond;
		}
	}
}
