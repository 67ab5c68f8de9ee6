namespace ZenroTia
{
    using UnityEngine;

    /// <summary>
    /// Added and summed by ArmorBreakBuff.
    /// </summary>
    public class ArmorBreakComponent : MonoBehaviour
    {
        [System.NonSerialized] public float armorBreakPower;
    }
}
