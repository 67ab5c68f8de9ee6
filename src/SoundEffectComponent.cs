namespace ZenroTia
{
    using UnityEngine;

    /// <summary>
    /// The clip SoundEffectSystem plays when this object is spawned as an effect.
    /// </summary>
    public class SoundEffectComponent : MonoBehaviour
    {
        public AudioClip audioClip;
    }
}
