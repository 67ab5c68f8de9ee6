using UnityEngine;

namespace ZenroTia
{
    [System.Serializable]
    public class SpawnData
    {
        /// <summary>
        /// targetActor may be left null for spawns with no target.
        /// </summary>
        public Vector3 position; // where will the object be spawn
        public Vector3 forwardDirection; // which direction will the object be forward
        public Actor targetActor = null; // Get target to follow
    }
}
