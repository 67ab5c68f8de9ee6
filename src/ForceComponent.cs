namespace ZenroTia
{
    using UnityEngine;

    /// <summary>
    /// Knockback of the owner's hits, added and summed by ForceBuffData: forceChance in percent,
    /// forceValue in units along +z.
    /// </summary>
    public class ForceComponent : MonoBehaviour
    {
        [System.NonSerialized] public int forceChance;
        [System.NonSerialized] public float forceValue;
    }
}
