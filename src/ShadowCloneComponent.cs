namespace ZenroTia
{
    using System;
    using UnityEngine;

    /// <summary>
    /// AISystem raises the flag whenever the unit takes damage; CreateShadowClone spends it.
    /// </summary>
    public class ShadowCloneComponent : MonoBehaviour
    {
        public UnitActor shadowClonePrefab;
        public Vector3 offsetPosition = new Vector3(3f, 0, 0);

        [NonSerialized] public bool shouldCreateShadowClone;

        public void CreateShadowClone()
        {
            UnitActor clone = Instantiate(shadowClonePrefab);
            clone.transform.position = transform.position + offsetPosition;
            clone.transform.forward = transform.forward;
            clone.Init(UnitType.Monster);

            shouldCreateShadowClone = false;
        }
    }
}
