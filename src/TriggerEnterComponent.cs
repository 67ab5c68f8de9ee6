namespace ZenroTia
{
    using UnityEngine;

    /// <summary>
    /// Forwards every trigger entry to the global event with this object first and the other object
    /// second.
    /// </summary>
    public class TriggerEnterComponent : MonoBehaviour
    {
        void OnTriggerEnter(Collider other)
        {
            Model.instance.gameEvent.onGameObjectTriggered.Invoke(gameObject, other.gameObject);
        }
    }
}
