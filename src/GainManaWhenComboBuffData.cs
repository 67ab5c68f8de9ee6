/*
 * Defines a buff asset that raises manaChargePerCombo on the owner's ManaComponent when added, and
 * lowers it by the same amount when removed.
 */
using UnityEngine;

namespace ZenroTia
{
    [CreateAssetMenu(fileName ="ManaChargeCombo_Tier1",menuName ="Buff/Combo Mana")]
    public class GainManaWhenComboBuffData : BuffData
    {
        public int addChargeManaPerCombo = 10;

        public override void OnAddedTo(UnitActor _owner)
        {
            // No component is created here, so the owner must already carry a ManaComponent.
            ManaComponent _manaComponent = _owner.GetComponent<ManaComponent>();
            _manaComponent.manaChargePerCombo += addChargeManaPerCombo;
        }

        public override void OnRemoveFrom(UnitActor _owner)
        {
            ManaComponent _manaComponent = _owner.GetComponent<ManaComponent>();
            _manaComponent.manaChargePerCombo -= addChargeManaPerCombo;
        }
    }
}
