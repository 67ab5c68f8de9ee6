/*
 * Defines a buff asset that, when added, passes its chance increase to the onAddGoldChance game
 * event without changing the owner.
 */
using UnityEngine;

namespace ZenroTia
{
    [CreateAssetMenu(fileName ="Gold Chance Buff",menuName ="Buff/Gold Chance")]
    public class GoldDropBuff : BuffData
    {
        public int increaseChance = 10;
        public override void OnAddedTo(UnitActor _owner)
        {
            Model.instance.gameEvent.onAddGoldChance.Invoke(increaseChance);
        }
    }
}
