/*
 * Buff asset that raises the owner's block chance by a fixed amount while held and lowers it by
 * the same amount on removal, with no clamping.
 */
using UnityEngine;

namespace ZenroTia
{
	[CreateAssetMenu(fileName = "BlockBuff_Tier1", menuName = "Buff/BlockBuff")]
	public class BlockBuffData : BuffData
    {
        public float increaseBlockChacne = 10f;
		public BlockBuffData() : base(){ }

		public override void OnAddedTo (UnitActor _owner)
		{
            _owner.defendComponent.blockChance += increaseBlockChacne;
        }

		public override void OnRemoveFrom (UnitActor _owner)
		{
			_owner.defendComponent.blockChance -= increaseBlockChacne;
		}
	}
}
