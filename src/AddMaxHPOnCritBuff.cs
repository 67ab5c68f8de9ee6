/*
 * Buff asset that adds its crit max-HP increase to the owner's HP component while held and
 * subtracts the same value on removal, so several copies add together.
 */
using UnityEngine;

namespace ZenroTia
{
	[CreateAssetMenu(fileName = "Add max hp on crit", menuName = "Buff/Increase Max HP On Crit")]
	public class AddMaxHPOnCritBuff : BuffData
    {
        public float increaseMaxHPAmount = 0.1f;
        public AddMaxHPOnCritBuff() {}

        public override void OnAddedTo (UnitActor _owner)
		{
            _owner.hpComponent.increaseHPAmountOnCrit += increaseMaxHPAmount;
        }

        public override void OnRemoveFrom (UnitActor _owner)
		{
            _owner.hpComponent.increaseHPAmountOnCrit -= increaseMaxHPAmount;
        }
	}
}
