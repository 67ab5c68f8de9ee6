namespace ZenroTia
{
    using UnityEngine;

    /// <summary>
    /// How many times each of the owner's shots may bounce off a border; summed by
    /// AddBounceBuffData.
    /// </summary>
    public class BounceNumberComponent : MonoBehaviour
    {
        [System.NonSerialized] public int bounceNumber;
    }
}
