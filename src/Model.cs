/*
 * Global singleton that boots the game: Init loads save data and resources, then builds the
 * persistent camera, canvas, application manager, light and audio objects from those resources,
 * all kept across scene loads. It also owns shared services reached through Model.instance, such
 * as the event hub, the function slots and the camera helpers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ZenroTia
{
    public class Model
    {
        public static Model instance;
        public SaveData saveData = new SaveData();
        public ResourcesData resourcesData = new ResourcesData();
        public Camera mainCamera;
        public Transform mainCameraRootTransform;
        public CameraShaker cameraShaker;
        public CameraEffect cameraEffect;
        public Canvas mainCanvas;
        public Transform mainCanvasTransform;
        public ApplicationManager applicationManager;
        public GameEvent gameEvent;
        public GameFunction gameFunction;
        public MasterSystem masterSystem;
        public AudioSource bgm;
        public AudioSource soundEffect;

        private GameObject applicationManagerObject;

        public Light worldLight;

        public static IEnumerator Init() {
            // Only the first call builds the singleton; later calls skip straight to replacing
            // gameEvent.
            if (instance == null) {
                // Caps rendering at 30 frames per second.
                UnityEngine.Application.targetFrameRate = 30;
                Model.instance = new Model();

                PhysicSetting.SetupUnityPhysic();
                // Save data and resources load before the Create methods because those methods
                // instantiate prefabs from resourcesData.
                yield return instance.saveData.LoadSaveData();
                yield return instance.resourcesData.LoadResources();

                yield return null;
                instance.gameFunction = new GameFunction();


                yield return null;
                instance.CreateCamera();
                instance.CreateCanvas();
                instance.CreateApplicationManager();
                instance.CreateLight();
                instance.CreateSoundSource();
            }
            yield return null;
            // This runs on every call, so listeners registered on the previous GameEvent, such as
            // a MasterSystem built earlier, stay on the old object. It is also assigned only after
            // the final yield, so gameEvent is null while the first Init is still running.
            instance.gameEvent = new GameEvent();
        }

        public void CreateApplicationManager() {
            applicationManagerObject = new GameObject("Application Manager");
            instance.applicationManager = applicationManagerObject.AddComponent<ApplicationManager>();
            GameObject.DontDestroyOnLoad(applicationManagerObject);
        }

        public void CreateCamera() {
            var cameraRootObject = new GameObject("CameraRoot");
            var cameraObject = GameObject.Instantiate(resourcesData.cameraObject);
            cameraObject.transform.SetParent(cameraRootObject.transform);
            // StageManager moves this root while CameraShaker jitters the child camera's local
            // position, so the two never overwrite each other.
            mainCameraRootTransform = cameraRootObject.transform;
            mainCamera = cameraObject.GetComponent<Camera>();
            // The camera stays off until StageManager.StartLoadFirstStageEnumerator enables it.
            mainCamera.enabled = false;

            cameraShaker = mainCamera.gameObject.AddComponent<CameraShaker>();
            cameraEffect = new CameraEffect();
            GameObject.DontDestroyOnLoad(cameraRootObject);
        }

        public void CreateCanvas() {
            var canvasObject = GameObject.Instantiate(resourcesData.canvasObject);
            mainCanvas = canvasObject.GetComponent<Canvas>();
            mainCanvasTransform = mainCanvas.transform;
            GameObject.DontDestroyOnLoad(canvasObject);
        }

        public void CreateLight() {
            var lightObject = GameObject.Instantiate(resourcesData.worldLightObject);
            worldLight = lightObject.GetComponent<Light>();
            worldLight.type = LightType.Directional;
            instance.worldLight.shadows = LightShadows.Hard;
            instance.worldLight.shadowStrength = 0.8f;
            GameObject.DontDestroyOnLoad(lightObject);
        }

        public void CreateSoundSource() {
            var soundObject = new GameObject("BGMSound");
            bgm = soundObject.AddComponent<AudioSource>();
            // The BGM source loops, while the effects source stays non-looping for PlayOneShot
            // clips; both play at volume 0.03.
            bgm.loop = true;
            bgm.volume = 0.03f;
            GameObject.DontDestroyOnLoad(soundObject);

            var soundObjectFX = new GameObject("sound FX");
            soundEffect = soundObjectFX.AddComponent<AudioSource>();
            soundEffect.loop = false;
            soundEffect.volume = 0.03f;
            GameObject.DontDestroyOnLoad(soundObjectFX);
        }

    }
}
