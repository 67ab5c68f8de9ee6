/*
 * Defines a potion asset that, when added, raises the onUnitHeal event with its owner and a fixed
 * heal amount.
 */
using UnityEngine;

namespace ZenroTia
{
    [CreateAssetMenu(fileName ="Potion",menuName ="Potion")]
    public class PotionBuffData : BuffData
    {
        public int healAmount = 100;
        public override void OnAddedTo(UnitActor _owner)
        {
            Model.instance.gameEvent.onUnitHeal.Invoke(_owner, healAmount);
        }

    }
}
