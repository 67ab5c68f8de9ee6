namespace ZenroTia
{
    using UnityEngine;
    using System;

    /// <summary>
    /// Holds the splash effect object and the odds and damage scale for splash hits.
    /// </summary>
    public class SplashComponent : MonoBehaviour
    {
        public GameObject splashObject;

        [System.NonSerialized] public float splashChance;
        /// <summary>
        /// Splash damage as a fraction of the hit, so a 100 damage hit splashes 30.
        /// </summary>
        [System.NonSerialized] public float splashDamageMultiplier = 0.3f; 
    }
}
