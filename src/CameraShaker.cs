/*
 * Shakes the camera by jittering its local position each frame, and merges overlapping requests
 * into one running coroutine.
 */
using UnityEngine;
using System.Collections;

namespace ZenroTia{
    public class CameraShaker: MonoBehaviour
    {
        Transform cachedTransform;
        bool isShaking;
        float shakeStrength;
        float shakePeriod;
        private void Awake() {
            cachedTransform = transform;   
        }

        public void ShakeCamera(float strength, float period){
            // Overlapping calls keep the larger strength and the larger remaining period instead
            // of restarting. For example, a 0.3/0.3 shake during a 0.5/0.1 one continues at
            // strength 0.5 for 0.3 s.
            shakeStrength = Mathf.Max(shakeStrength, strength);
            shakePeriod = Mathf.Max(shakePeriod, period);
            if (isShaking) return;
            isShaking = true;
            StartCoroutine(ShakeEnumerator());
        }

        
        IEnumerator ShakeEnumerator(){
            while(shakePeriod > 0){
                var x = Random.Range(-shakeStrength, shakeStrength);
                var y = Random.Range(-shakeStrength, shakeStrength);
                cachedTransform.localPosition = new Vector3(x, y, 0);
                shakePeriod -= Time.deltaTime;
                yield return null;
            }
            // The position resets to local zero, so the camera is expected to rest at its parent's
            // origin.
            shakeStrength = 0;
            cachedTransform.localPosition = Vector3.zero;
            isShaking = false;
            yield return null;
        }

    }
}
