/*
 * Base MonoBehaviour for scene actors: it caches its Transform on Awake and reports its own
 * destruction through the shared game event.
 */
using UnityEngine;

namespace ZenroTia{

    public class Actor: MonoBehaviour
    {
        [System.NonSerialized]
        public Transform cachedTransform = null;
        public virtual void Awake() {
            cachedTransform = transform;
        }

        public virtual void OnDestroy() {
            // The event is skipped once ApplicationManager has flagged that the application is
            // quitting.
            if(Model.instance.applicationManager.isApplicationQuited){
                return;
            }
            Model.instance.gameEvent.onDestroyedActor.Invoke(this);
        }
    }
}
