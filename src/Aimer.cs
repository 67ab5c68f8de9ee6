namespace ZenroTia
{
    using UnityEngine;

    /// <summary>
    /// The aiming arrow: it stands at the player and points toward the aimed point.
    /// </summary>
    public class Aimer : MonoBehaviour
    {
        public void UpdateRootPosition(Vector3 position)
        {
            transform.position = position;
        }

        public void Aim(Vector3 targetPosition)
        {
            transform.rotation = Quaternion.LookRotation(targetPosition - transform.position);
        }
    }
}
