/*
 * Runs the ending scene. Once the shared model is ready, it resets the camera root to the origin
 * facing forward and enables the camera. It then fades in, holds for 2.5 seconds, fades out and
 * loads the Home scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ZenroTia
{
    public class EndingMain : MonoBehaviour
    {


        IEnumerator Start()
        {
            // Everything below reads Model.instance, so Init has to finish first.
            yield return Model.Init();
            Model.instance.mainCameraRootTransform.position = Vector3.zero;
            Model.instance.mainCameraRootTransform.forward = Vector3.forward;
            Model.instance.mainCamera.enabled = true;

            yield return Model.instance.cameraEffect.FadeIn();


            yield return new WaitForSeconds(2.5f);

            yield return Model.instance.cameraEffect.FadeOut();

            SceneManager.LoadScene("Home");
        }
    }

}
