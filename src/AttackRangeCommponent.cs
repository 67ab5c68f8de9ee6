namespace ZenroTia
{
    using UnityEngine;

    /// <summary>
    /// Attack range along z, compared with the distance to the player by AISystem.
    /// </summary>
    public class AttackRangeCommponent : MonoBehaviour
    {
        public float range = 20f;
    }
}
