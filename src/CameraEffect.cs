/*
 * Coroutines that fade the main camera to and from black by driving the strength of a post-process
 * material. FadeOut leaves the effect on at full black. A later FadeIn reuses that effect, fades
 * back to clear and then removes the component.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using Random = UnityEngine.Random;

namespace ZenroTia{
    public class CameraEffect
    {
        protected const string fadeMaterialProperty = "_Strength";
        const float fadeInDuration = 0.5f;
        const float fadeOutDuration = 0.6f;

        public CameraEffect(){

        }

        public IEnumerator FadeIn(){
            var blackFade = Model.instance.mainCamera.gameObject.GetComponent<MaterialPostProcess>();
            // The component is created on demand, with the black fade material, when the camera
            // has none yet.
            if(blackFade == null){
                blackFade = Model.instance.mainCamera.gameObject.AddComponent<MaterialPostProcess>();
                blackFade.SetMaterial(Model.instance.resourcesData.blackFadeMaterial);
            }
            blackFade.material.SetFloat(fadeMaterialProperty, 1);
            var duration = 0f;
            var wait = new WaitForSecondsRealtime(0.03f);
            // Steps use a fixed 0.03 s of real time, so Time.timeScale does not affect them. With
            // 0.5 s this gives 17 steps (0 to 0.48), so the last value set is 0.04 before the
            // component is destroyed.
            while(duration <= fadeInDuration){
                var blackNess = Mathf.Lerp(1,0, duration/fadeInDuration);
                blackFade.material.SetFloat(fadeMaterialProperty, blackNess);
                duration += 0.03f;
                yield return wait;
            }
            GameObject.Destroy(blackFade);
        }

        public IEnumerator FadeOut(){
            var duration = 0f;
            var blackFade = Model.instance.mainCamera.gameObject.GetComponent<MaterialPostProcess>();
            if(blackFade == null){
                blackFade = Model.instance.mainCamera.gameObject.AddComponent<MaterialPostProcess>();
                blackFade.SetMaterial(Model.instance.resourcesData.blackFadeMaterial);
            }
            var wait = new WaitForSecondsRealtime(0.03f);
            // The fade starts from clear and rises toward 1 over about 0.6 s. The component is
            // kept, so the screen stays black until FadeIn runs.
            blackFade.material.SetFloat(fadeMaterialProperty, 0);
            while(duration <= fadeOutDuration){
                var blackNess = Mathf.Lerp(0,1, duration/fadeOutDuration);
                blackFade.material.SetFloat(fadeMaterialProperty, blackNess);
                duration += 0.03f;
                yield return wait;
            }
        }
    }
}
