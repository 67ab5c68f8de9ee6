namespace ZenroTia
{
    using System;
    using UnityEngine;

    /// <summary>
    /// On a shot it holds the damage over time that the shot gives; GameMechanicSystem adds one
    /// to the unit hit and ticks that one: damage every frequency seconds until period ends.
    /// </summary>
    public class DamagePerSecondComponent : MonoBehaviour
    {
        public float damage;
        public float period;
        public float frequency = 1f;

        [NonSerialized] public float periodCount;
        [NonSerialized] public float frequenceCount;
        [NonSerialized] public UnitActor owner;
    }
}
