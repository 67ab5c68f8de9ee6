namespace ZenroTia
{
    using UnityEngine;

    /// <summary>
    /// On death the unit splits into copies of unitActor, one at each offset from where it died.
    /// </summary>
    public class SplitComponent : MonoBehaviour
    {
        public UnitActor unitActor;
        public Vector3[] splitPositions;
    }
}
