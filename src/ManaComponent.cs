namespace ZenroTia
{
    using UnityEngine;

    /// <summary>
    /// Mana pool values for a unit; all fields are runtime-only and not saved with the prefab.
    /// </summary>
    public class ManaComponent : MonoBehaviour
    {
        [System.NonSerialized] public float manaChargePerHitedDamage;

        [System.NonSerialized] public float mana = 100;
        [System.NonSerialized] public float maxMana = 100;
        [System.NonSerialized] public float manaChargePerCombo = 1;
    }
}
