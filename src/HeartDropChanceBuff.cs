/*
 * Defines a buff asset that, when added, reports its heart drop chance increase through the
 * onAddHeartChance game event.
 */
using UnityEngine;

namespace ZenroTia
{
    [CreateAssetMenu(fileName ="Heart Drop Chance",menuName ="Buff/Heart Drop Chance")]
    public class HeartDropChanceBuff : BuffData
    {
        public int increaseChance = 7;
        public override void OnAddedTo(UnitActor _owner)
        {
            Model.instance.gameEvent.onAddHeartChance.Invoke(increaseChance);
        }
    }
}
