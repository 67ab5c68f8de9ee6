/*
 * Persistent component that forwards application focus changes to the game event and records
 * quitting, which Actor.OnDestroy checks before raising events.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace ZenroTia{
    public class ApplicationManager : MonoBehaviour
    {
        public bool isApplicationQuited = false;

        private void OnApplicationFocus(bool focus) {
            Model.instance.gameEvent.onApplicationFocus.Invoke(focus);
        }

        public void OnApplicationQuit() {
            isApplicationQuited = true;
        }
    }
}
