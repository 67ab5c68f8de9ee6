namespace ZenroTia
{
    using UnityEngine;

    /// <summary>
    /// Added and summed by LifeStealBuffData; lifeStealPercentage 0.2 heals a fifth of the damage
    /// dealt.
    /// </summary>
    public class LifeStealComponent : MonoBehaviour
    {
        [System.NonSerialized] public float lifeStealPercentage;
        [System.NonSerialized] public int lifeStealOnCritical;
    }
}
