/*
 * Runs the stage sequence. It picks a random stage prefab for the current tier, loads that stage's
 * scene additively, plays the warp-in transition and starts the stage. For the next tier it ends
 * the old stage, warps the player out behind a fade to black and unloads the old scene before
 * loading the new one. The steps must run in the order the Load methods chain them, because each
 * relies on the currentStage, previousStage and camera fade state left by the step before.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using Random = UnityEngine.Random;

namespace ZenroTia{
    public class StageManager
    {
        public int currentStageTier = 1;
        public Stage previousStage;
        public Stage currentStage;
        const float transitDuration = 1;
        const float playerCharacterWalkDuration = 1;
        const float delayBetweenMonsterActions = 0.1f;
        const float shakeCameraWhileWarp = 0.3f;
        protected const string SkyTopColorProperty = "_ColorTop";
        protected const string SkyBotColorProperty = "_ColorBot";
        protected const string fadeMaterialProperty = "_Strength";
        private ShowMessageUI messageUI;
        Vector3 messageUIPositionOffset = new Vector3(0, 20, 15);
        /// <summary>
        /// Needs Model.Init to have loaded resources first. The message UI is created hidden and
        /// reused for every stage banner.
        /// </summary>
        public StageManager(){
            var gameObject = UnityEngine.Object.Instantiate(Model.instance.resourcesData.messageUI);
            messageUI = gameObject.GetComponent<ShowMessageUI>();
            gameObject.SetActive(false);
        }
        public IEnumerator StartLoadFirstStageEnumerator(){
            // The camera is created disabled in Model.CreateCamera and is only switched on here.
            Model.instance.mainCamera.enabled = true;
            currentStageTier = 1;
            yield return LoadStageEnumerator();
        }

        public IEnumerator LoadNextStageEnumerator(){
            // The tier rises before the new stage is chosen, so finishing tier 1 loads a random
            // tier-2 stage.
            currentStageTier ++;
            previousStage = currentStage;
            yield return previousStage.StageEndEnumerator();
            yield return MovePlayerToExit();
            yield return UnloadPreviousStage();
            yield return LoadStageEnumerator();
        }

        protected IEnumerator LoadStageEnumerator(){
            Model.instance.gameEvent.startLoadStage.Invoke();
            yield return CreateStageObject();

            var sceneLoad = SceneManager.LoadSceneAsync(currentStage.sceneName, LoadSceneMode.Additive);
            while (!sceneLoad.isDone) {
                yield return null;
            }

            // Runs after the additive scene has fully loaded and before the transition shows the
            // stage.
            currentStage.PreSpawnMonster();
            // A forced full collection and a wait for pending finalizers block this frame before
            // the transition starts.
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
            yield return TransitionEnumerator();
            yield return currentStage.StartEnumerator();
            Model.instance.gameEvent.onFinishedLoadStage.Invoke();
        }

        protected virtual IEnumerator CreateStageObject(){
            // Resources.LoadAsync is polled each frame. The loaded prefab is instantiated and
            // initialised as currentStage before its scene is loaded.
            var path = Model.instance.resourcesData.LoadRandomStageDataPath(currentStageTier);
            var request = Resources.LoadAsync<Stage>(path);
            while(!request.isDone){
                yield return null;
            }
            Stage newStagePrefab = request.asset as Stage;
            currentStage = UnityEngine.Object.Instantiate(newStagePrefab);
            currentStage.Init();
        }

        IEnumerator MovePlayerToExit(){
            var playerActor = Model.instance.gameFunction.GetPlayerActor();
            var animator = playerActor.animator;
            animator.SetFloat("MoveX", 0);
            animator.Play("Move");
            var playerTransform = playerActor.cachedTransform;
            var playerStartPos = playerTransform.position;
            var startCameraPosition = Model.instance.mainCameraRootTransform.position;
            var stagePos = previousStage.transform.position;
            // The exit point is stored relative to the stage, so the stage's world position is
            // added here.
            var playerExitPosition =  previousStage.characterExitPosition + stagePos;

            var duration = 0f;
            while(duration < transitDuration){
                // Scaled time drives this walk and the weight stays below 1, so the player is
                // snapped exactly onto the exit after the warp delay.
                var weight = duration / transitDuration;
                playerTransform.position = Vector3.Lerp(playerStartPos, playerExitPosition, weight);
                duration += Time.deltaTime;
                yield return null;
            }
            
            var warpEffect = UnityEngine.Object.Instantiate(Model.instance.resourcesData.warpEffect);
            warpEffect.transform.position = playerTransform.position;
            GameObject.Destroy(warpEffect, 1);
            Model.instance.soundEffect.PlayOneShot(Model.instance.resourcesData.warpSound);
            yield return new WaitForSecondsRealtime(0.2f);
            playerTransform.position = playerExitPosition;
            playerTransform.gameObject.SetActive(false);
            // Strength and period are both 0.3, merged with any shake already running.
            Model.instance.cameraShaker.ShakeCamera(shakeCameraWhileWarp, shakeCameraWhileWarp);

            // Leaves the screen black with the fade component still on the camera; the next FadeIn
            // in TransitionEnumerator picks it up.
            yield return Model.instance.cameraEffect.FadeOut();
        }

        IEnumerator TransitionEnumerator(){
            var playerActor = Model.instance.gameFunction.GetPlayerActor();
            var playerTransform = playerActor.cachedTransform;
            playerTransform.gameObject.SetActive(false);
            var animator = playerActor.animator;
            var cameraTransform = Model.instance.mainCameraRootTransform;

            // Unlike the exit point, these stage positions are used as world positions without
            // adding the stage's transform.
            var playerCharacterStartPosition = currentStage.characterEnterOffsetPosition;
            var targetCameraPosition = currentStage.cameraEnterOffsetPosition;
            // Lighting and colours switch before FadeIn, which first sets the fade to full black.
            Model.instance.mainCamera.backgroundColor = currentStage.backgroundColor;
            Model.instance.worldLight.color = currentStage.lightColor;
            Model.instance.worldLight.intensity = currentStage.lightIntensity;
            RenderSettings.ambientSkyColor = currentStage.ambientSkyColor;
            RenderSettings.ambientEquatorColor = currentStage.ambientEquatorColor;
            RenderSettings.ambientGroundColor = currentStage.ambientGroundColor;
            cameraTransform.position = targetCameraPosition;

            // FadeIn starts from full black even for the first stage, where no FadeOut has run.
            yield return Model.instance.cameraEffect.FadeIn();
            var cameraStartPosition = cameraTransform.position;
            var warpEffect = UnityEngine.Object.Instantiate(Model.instance.resourcesData.warpEffect);
            warpEffect.transform.position = currentStage.characterEnterOffsetPosition;
            GameObject.Destroy(warpEffect, 1);
            Model.instance.soundEffect.PlayOneShot(Model.instance.resourcesData.warpSound);
            yield return new WaitForSecondsRealtime(shakeCameraWhileWarp);
            Model.instance.cameraShaker.ShakeCamera(shakeCameraWhileWarp, shakeCameraWhileWarp);
            yield return new WaitForSecondsRealtime(0.2f);
            playerTransform.gameObject.SetActive(true);
            playerTransform.position = playerCharacterStartPosition;
            messageUI.transform.position = messageUIPositionOffset;
            messageUI.ShowMessage($"Stage {currentStageTier}");
            yield return new WaitForSecondsRealtime(playerCharacterWalkDuration);
            animator.Play("Move");
            
            var playerTargetPosition = currentStage.characterStandOffsetPosition;
            var rowNumber = Model.instance.gameFunction.GetPlayerSkillRowNumbers();
            // With exactly one skill row, the player stands 4 units lower on z; for example, a
            // stand position of (0,0,10) becomes (0,0,6).
            var extraOffset = rowNumber == 1 ? new Vector3(0,0,-4) : Vector3.zero;
            playerTargetPosition += extraOffset;
            targetCameraPosition = currentStage.cameraStandbyOffsetPosition;
            
            var duration = 0f;
            yield return new WaitForSecondsRealtime(shakeCameraWhileWarp);
            while(duration < playerCharacterWalkDuration){
                var weight = duration / playerCharacterWalkDuration;
                playerTransform.position = Vector3.Lerp(playerCharacterStartPosition, playerTargetPosition, weight);
                // The camera waits, then moves twice as fast as the player. At 0.25 s the weight
                // is 0, at 0.5 s it is 0.5 and at 0.75 s it reaches 1, after which Vector3.Lerp
                // clamps it at the target.
                var cameraWeight = Mathf.Max(0,duration * 2 / playerCharacterWalkDuration - 0.5f);
                cameraTransform.position =  Vector3.Lerp(cameraStartPosition, targetCameraPosition, cameraWeight);

                yield return null;
                // Time is added after the yield, so the first frame places the player exactly at
                // the start point.
                duration += Time.deltaTime;
            }
            
            // The player is snapped to the target because the loop ends with a weight just under
            // 1.
            playerTransform.position = playerTargetPosition;
            animator.Play("Idle");
        }

        IEnumerator UnloadPreviousStage(){
            if(previousStage != null){
                var unloadScene = SceneManager.UnloadSceneAsync(previousStage.sceneName);
                while (!unloadScene.isDone) {
                    yield return null; // Wait until the asynchronous unload is done
                }
                // The stage object is destroyed only after its scene has finished unloading.
                UnityEngine.GameObject.Destroy(previousStage.gameObject);
            }
            // Runs even when there was no previous stage, releasing assets that are no longer
            // referenced.
            Resources.UnloadUnusedAssets();
        }
    }
}
