/*
 * Orchestrates one run of the game scene. Start initialises the model, camera, light, sound,
 * systems, event listeners and player in that order, with frames yielded between groups, then
 * starts the BGM and loads the first stage. Update forwards frame time to the current state and to
 * the sound system. Game events switch currentState between an idle EmptyState and the PlayState:
 * a finished load starts play, and a stage clear idles and either spawns a reward or, at the last
 * tier, goes to the Ending scene. Picking a reward loads the next stage, and player death idles
 * and shows a game-over prompt that leads Home.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ZenroTia
{
    public class GameMain : MonoBehaviour
    {
        /// <summary>
        /// Protected and assigned in the virtual SetupMasterSystem, so an override can supply
        /// another StageManager such as the derived TestStageSystem.
        /// </summary>
        protected StageManager stageManager;
        protected RewardManager rewardManager;

        /// <summary>
        /// Starts on its own idle instance; every later switch reuses one of the two cached states
        /// below instead of allocating a new one.
        /// </summary>
        IGameMainState currentState = new EmptyState();
        EmptyState emptyState = new EmptyState();
        PlayState playState = new PlayState();


        SoundEffectSystem soundEffectSystem = new SoundEffectSystem();

        const float announcePeriod = 1;

        IEnumerator Start()
        {
            yield return Model.Init();

            SetupCamera();
            SetupLight();
            SetupSound();

            // Each null yield pushes the next setup group to a later frame. The player is created
            // after SetupMasterSystem, whose system constructors register event listeners
            // (TurnSystem does), so events raised during creation can reach them.
            yield return null;
            SetupMasterSystem();
            SetupEvents();

            yield return null;
            CreatePlayerCharacter();

            yield return null;

            PlayBGM();
            yield return StartLoadFirstStage();

            // Runs only after the first-stage load enumerator has completed.
            Model.instance.saveData.OnPlayedTutorial();
        }

        private void SetupCamera()
        {
            // The root sits 50 units up and 50 back, pitched 55 degrees down toward the origin.
            Model.instance.mainCameraRootTransform.position = new Vector3(0, 50, -50);
            Model.instance.mainCameraRootTransform.rotation = Quaternion.Euler(55, 0, 0);
            Model.instance.mainCamera.fieldOfView = 60;
            Model.instance.mainCamera.clearFlags = CameraClearFlags.SolidColor;
            Model.instance.mainCamera.backgroundColor = Color.black;
            Model.instance.mainCamera.enabled = false;
        }

        private void SetupLight()
        {
            // Black colour at zero intensity makes this light contribute nothing; only its
            // direction is set.
            Model.instance.worldLight.color = Color.black;
            Model.instance.worldLight.intensity = 0;
            Model.instance.worldLight.transform.rotation = Quaternion.Euler(new Vector3(60, -60, 0));
        }

        private void PlayBGM()
        {
            Model.instance.bgm.clip = Model.instance.resourcesData.battleSound;
            Model.instance.bgm.Play();
        }
        private void SetupSound()
        {
            soundEffectSystem.Init();
        }

        /// <summary>
        /// Virtual so a subclass can build its own managers and system list before the master
        /// system starts.
        /// </summary>
        protected virtual void SetupMasterSystem()
        {
            stageManager = new StageManager();
            rewardManager = new RewardManager();

            Model.instance.masterSystem = new MasterSystem(new ASystem[]
                {
                new PlayerControllerSystem(),
                new GameMechanicSystem(),
                new MonsterHPUISystem(),
                new MoveSystem(),
                new TurnSystem(),
                new AISystem(),
                new ObjectPoolSystem(),
                new AutoHideSystem(),
                new DropItemSystem(),
                });
        }

        private void SetupEvents()
        {
            // Stage flow is driven entirely by these events; nothing in this class polls for stage
            // progress.
            Model.instance.gameEvent.onFinishedLoadStage.AddListener(OnFinishedLoadingStage);
            Model.instance.gameEvent.onStageCleared.AddListener(OnStageCleared);
            Model.instance.gameEvent.onGameOvering.AddListener(OnPlayerDeath);
            Model.instance.gameEvent.onPlayerFinishedSelectReward.AddListener(OnPlayerFinishedSelectReward);
        }

        protected virtual void CreatePlayerCharacter()
        {
            // Builds the player from save data: it loads the prefab from Resources by path and
            // places it 10 units behind the origin. It then adds the selected skill, initialises
            // the unit as a player, applies the selected buff through an event and leaves the
            // object inactive.
            PlayerUnitData playerData = Model.instance.saveData.GetSelectedPlayerCharacter();

            GameObject characterPrefab = Resources.Load<GameObject>(playerData.prefabPath);
            GameObject playerGameObject = GameObject.Instantiate(characterPrefab);
            playerGameObject.transform.position = Vector3.back * 10;

            UnitActor playerUnitActor = playerGameObject.GetComponent<UnitActor>();


            SkillData skillData = Model.instance.saveData.GetCurrentSelectedSkill();
            BuffData buffData = Model.instance.saveData.GetCurrentSelectedBuff();

            // The skill is added before Init runs on the actor.
            playerUnitActor.skillComponent.skillList.Add(skillData);


            playerUnitActor.Init(UnitType.Player);
            // The buff is not applied directly; it is handed to whatever listens to onUnitAddBuff,
            // after Init.
            Model.instance.gameEvent.onUnitAddBuff.Invoke(playerUnitActor, buffData);

            playerGameObject.SetActive(false);
        }

        private void Update()
        {
            float deltaTime = Time.deltaTime;
            // Sound updates after the state, so clips queued during this frame's state update are
            // handled in the same frame.
            currentState.OnUpdate(deltaTime);
            soundEffectSystem.OnUpdate(deltaTime);
        }

        protected virtual IEnumerator StartLoadFirstStage()
        {
            // Idles the loop while the first stage loads; OnFinishedLoadingStage switches to play.
            currentState = emptyState;
            yield return null;

            yield return stageManager.StartLoadFirstStageEnumerator();
        }

        private void OnFinishedLoadingStage()
        {
            // State is switched before onStartStage is raised.
            currentState = playState;
            Model.instance.gameEvent.onStartStage.Invoke();
        }

        private void OnStageCleared(Stage stage)
        {
            currentState = emptyState;
            // Example: if MaxTiers were 3, clearing a stage at tier 3 goes to the Ending scene
            // instead of spawning a reward.
            if (stageManager.currentStageTier >= ResourcesData.MaxTiers)
            {
                CelebrateEnding();
                return;
            }

            SpawnReward();
        }

        private void SpawnReward()
        {
            // The reward coroutine runs on this MonoBehaviour; the player's choice returns through
            // onPlayerFinishedSelectReward, which starts the next stage load.
            StartCoroutine(rewardManager.SpawnRewardCoroutine(stageManager.currentStage));
        }

        private void CelebrateEnding()
        {
            Model.instance.bgm.Stop();
            // Reuses the Home teardown path but loads the Ending scene, which later returns to
            // Home by itself.
            StartCoroutine(GotoHomeScene("Ending"));
        }

        private void OnPlayerFinishedSelectReward()
        {
            StartCoroutine(LoadNextLevelEnumerator());
        }

        IEnumerator LoadNextLevelEnumerator()
        {
            // This coroutine does not change state; play resumes only when onFinishedLoadStage
            // fires.
            yield return stageManager.LoadNextStageEnumerator();
        }

        private void OnPlayerDeath()
        {
            // The idle state stops PlayState updates while the game-over prompt is shown.
            currentState = emptyState;

            // SpawnGameOverUI has already added OnGameOver to the button; a channel holds a
            // listener once, so OnGameOver runs once per click.
            GameOverUI overUI = SpawnGameOverUI();
            overUI.gobackButton.onClicked.AddListener(OnGameOver);
        }

        public GameOverUI SpawnGameOverUI()
        {
            // The prompt is placed at the current stage's position plus that stage's own offset,
            // so currentStage must be set.
            Vector3 spawnPosition = stageManager.currentStage.transform.position + stageManager.currentStage.spawnGameOverOffset;

            GameObject gameOverObject = GameObject.Instantiate(Model.instance.resourcesData.gameoverPrefab);
            gameOverObject.transform.position = spawnPosition;
            GameOverUI overUI = gameOverObject.GetComponent<GameOverUI>();
            overUI.gobackButton.onClicked.AddListener(OnGameOver);

            return overUI;
        }


        private void OnGameOver()
        {
            Model.instance.bgm.Stop();
            StartCoroutine(GotoHomeScene());
        }

        /// <summary>
        /// Fades out and tears down systems and events before loading Home (or the Ending), so
        /// nothing from this run keeps firing into the new scene.
        /// </summary>
        IEnumerator GotoHomeScene(string sceneName = "Home")
        {
            // The fade completes before the camera is turned off, so it stays visible.
            yield return Model.instance.cameraEffect.FadeOut();
            Model.instance.mainCamera.enabled = false;
            // Systems are destroyed before gameEvent.Clear, so their Destructor calls (TurnSystem
            // removes its listeners there) act on channels that still hold them.
            Model.instance.masterSystem.Destructor();

            yield return null;

            GC.Collect();
            GC.WaitForPendingFinalizers();
            Model.instance.gameEvent.Clear();

            GC.Collect();
            GC.WaitForPendingFinalizers();

            yield return null;

            // Polled once per frame until the scene load reports done.
            AsyncOperation operation = SceneManager.LoadSceneAsync(sceneName);
            while (operation.isDone == false)
            {
                yield return null;
            }

        }

    }
}
