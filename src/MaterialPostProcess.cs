namespace ZenroTia
{
    using System;
    using UnityEngine;

    /// <summary>
    /// A full-screen material over the camera's image, such as the black fade.
    /// </summary>
    public class MaterialPostProcess : MonoBehaviour
    {
        [NonSerialized] public Material material;

        /// <summary>
        /// Keeps its own copy, so changing it leaves the shared asset as it was.
        /// </summary>
        public void SetMaterial(Material _material)
        {
            material = new Material(_material);
        }
    }
}
