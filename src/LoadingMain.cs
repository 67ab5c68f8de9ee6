/*
 * Initialises the shared Model, turns the main camera on, then loads the Home scene
 * asynchronously, yielding one frame at a time until loading finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ZenroTia
{
    public class LoadingMain : MonoBehaviour
    {
        private IEnumerator Start()
        {
            yield return Model.Init();
            Model.instance.mainCamera.enabled = true;

            var asyncOperation = SceneManager.LoadSceneAsync("Home");

            while (asyncOperation.isDone == false)
            {
                yield return null;
            }
        }
    }
}
