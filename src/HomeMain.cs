/*
 * Runs the home screen. Start waits for the shared Model, then sets up the camera, light and music
 * and creates the player, the 3D buttons, the two item panels and the coin display over several
 * frames. It then fades in, walks the player to its stand point and only then turns the buttons
 * on. Both item panels report to the same handlers, which write the choice or purchase to saveData
 * and rebuild the matching icon; a purchase also spends gold and refreshes the coin text. Pressing
 * play runs FadeOut, which walks the player out, plays the warp effect, fades the camera and loads
 * the game scene.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace ZenroTia
{
    public class HomeMain : MonoBehaviour
    {
        /// <summary>
        /// Set by CreatePlayerCharacter; MovePlayerCharacter switches it between the "Move" and
        /// "Idle" states.
        /// </summary>
        Animator playerAnimator;
        Transform playerTransform;
        /// <summary>
        /// Seconds each walk in MovePlayerCharacter takes.
        /// </summary>
        const float movePlayerPeriod = 1f;

        GameObject playButtonGameObject;
        Animator playButtonUIAnimator;
        Animator selectSkillButtonAnimator;
        Animator selectBuffButtonAnimator;

        Click3DUI playButton;
        SelectItemUI selectSkillUI;
        SelectItemUI selectBuffUI;

        /// <summary>
        /// Icon instances rebuilt by UpdateSkillIcon and UpdateBuffIcon, parented under their
        /// select buttons; outside first play, SetEnableTopButtonEnable shows and hides them.
        /// </summary>
        GameObject currentSkillIcon;
        GameObject currentBuffIcon;

        Click3DUI selectSkillButton;
        Click3DUI selectBuffButton;

        CoinUI coinUI;

        /// <summary>
        /// The player walks in from the start point to the stand point, and out from the stand
        /// point to the out point before the warp.
        /// </summary>
        Vector3 playerStartPosition = Vector3.zero;
        Vector3 playerStandPosition = new Vector3(0, 0, 30);
        Vector3 playerOutPosition = new Vector3(0, 1, 81);

        Vector3 playButtonPosition = new Vector3(0, 0, 45);

        Vector3 selectItemUICenter = new Vector3(0, 2f, 50);
        Vector3 selectSkillButtonPosition = new Vector3(-8.5f, 0, 35);
        Vector3 skillIconPosition = new Vector3(-8.5f, 2, 40);

        Vector3 selectBuffButtonPosition = new Vector3(8.5f, 0, 35);
        Vector3 buffIconPosition = new Vector3(8.5f, 0, 40);

        Vector3 coinUIPosition = new Vector3(-3.5f, 0, 25);

        /// <summary>
        /// Passed to SelectItemUI.Init for the skill and buff panels.
        /// </summary>
        public float skillIconScale = 1f;
        public float buffIconScale = 0.5f;

        /// <summary>
        /// Passed as both arguments of ShakeCamera during the warp.
        /// </summary>
        const float shakeCameraWhileWarp = 0.3f;

        /// <summary>
        /// State names played on every button Animator; uiAnimationPeriod is how long the code
        /// waits for them before hiding anything.
        /// </summary>
        const string uiIntroAnimationName = "Intro";
        const string uiOutroAnimationName = "Outro";
        const float uiAnimationPeriod = 0.5f;

        const string gameSceneName = "GameScene";

        /// <summary>
        /// Model.Init must finish first because every step reads Model.instance. Each icon is built
        /// right after its own panel and select button because it is parented to that button's
        /// transform.
        /// </summary>
        private IEnumerator Start()
        {
            yield return Model.Init();

            SetupCamera();
            SetupWorldLight();
            PlayBGM();

            CreatePlayerCharacter();

            // 4 frame
            yield return null;

            CreatePlayUIButton();
            CreateSelectSkillUI();
            UpdateSkillIcon();

            yield return null;

            CreateSelectBuffUI();
            UpdateBuffIcon();

            yield return null;

            CreateCoinUI();

            yield return null;

            // Hides the buttons before the fade-in. The wait lets their Outro state run.
            SetEnableTopButtonEnable(false);

            yield return new WaitForSeconds(uiAnimationPeriod);

            // SetupCamera left the camera off, so nothing renders until the scene is built.
            Model.instance.mainCamera.enabled = true;
            yield return Model.instance.cameraEffect.FadeIn();

            yield return MovePlayerCharacter(playerStartPosition, playerStandPosition);

            // The buttons come back only after the walk-in ends.
            SetEnableTopButtonEnable(true);
        }

        void SetupCamera()
        {
            // Fixed placement of the camera rig for this scene: 50 units up, tilted 55 degrees
            // down.
            Model.instance.mainCameraRootTransform.position = new Vector3(0, 50, 15);
            Model.instance.mainCameraRootTransform.rotation = Quaternion.Euler(new Vector3(55, 0, 0));
            Model.instance.mainCamera.fieldOfView = 50;
            Model.instance.mainCamera.clearFlags = CameraClearFlags.SolidColor;
            Model.instance.mainCamera.backgroundColor = Color.black;
            // Start turns the camera back on just before FadeIn.
            Model.instance.mainCamera.enabled = false;
        }

        void SetupWorldLight()
        {
            Model.instance.worldLight.color = new Color(0.89f, 0.94f, 1); // creamy white
            Model.instance.worldLight.transform.rotation = Quaternion.Euler(new Vector3(100, 0, 0));
            Model.instance.worldLight.intensity = 0.75f;
        }

        void PlayBGM()
        {
            Model.instance.bgm.clip = Model.instance.resourcesData.homeSound;
            Model.instance.bgm.Play();
        }

        void CreatePlayerCharacter()
        {
            // The selected character's home prefab is loaded from Resources by its path and placed
            // at the start point.
            var playerData = Model.instance.saveData.GetSelectedPlayerCharacter();
            
            GameObject playerCharacterObj = Resources.Load<GameObject>(playerData.homeScenePrefabPath);
            GameObject playerCharacterInstance = Instantiate(playerCharacterObj);
            playerTransform = playerCharacterInstance.transform;
            playerTransform.position = playerStartPosition;
            playerAnimator = playerCharacterInstance.GetComponent<Animator>();
        }

        void CreatePlayUIButton()
        {
            // The Animator drives the Intro and Outro states; clicks go to OnClickedPlayButton.
            playButtonGameObject = Instantiate(Model.instance.resourcesData.playButtonUI);
            playButtonGameObject.transform.position = playButtonPosition;

            playButtonUIAnimator = playButtonGameObject.GetComponent<Animator>();

            playButton = playButtonGameObject.GetComponent<Click3DUI>();
            playButton.onClicked.AddListener(OnClickedPlayButton);
        }

        void CreateSelectSkillUI()
        {
            var selectItemUIGameobject = Instantiate(Model.instance.resourcesData.selectItemUI);
            selectItemUIGameobject.transform.position = selectItemUICenter;
            // The panel stays inactive until its select button is clicked.
            selectItemUIGameobject.SetActive(false);

            selectSkillUI = selectItemUIGameobject.GetComponent<SelectItemUI>();
            // Panel events go to handlers that both panels share; the saved skill is preselected
            // so the panel opens on the current choice.
            selectSkillUI.Init(Model.instance.resourcesData.startSkillDatas, skillIconScale);
            selectSkillUI.onSelectedRewardData.AddListener(OnSelectedItem);
            selectSkillUI.onBoughtRewardData.AddListener(OnBoughtItem);
            selectSkillUI.onClosed.AddListener(OnClosedSelectItemUI);

            var currentSkillData = Model.instance.saveData.GetCurrentSelectedSkill();
            selectSkillUI.SetSelectedItem(currentSkillData);


            var selectButton = Instantiate(Model.instance.resourcesData.selectButtonUI);
            selectButton.transform.position = selectSkillButtonPosition;
            selectSkillButton = selectButton.GetComponent<Click3DUI>();
            selectSkillButton.onClicked.AddListener(OnClickedSelectSkillButton);
            selectSkillButtonAnimator = selectButton.GetComponent<Animator>();

        }

        void CreateSelectBuffUI()
        {
            // This mirrors CreateSelectSkillUI with the buff list. Both panels sit at the same
            // centre, and a click opens only one of them.
            var selectItemUIGameobject = Instantiate(Model.instance.resourcesData.selectItemUI);
            selectItemUIGameobject.transform.position = selectItemUICenter;
            selectItemUIGameobject.SetActive(false);

            selectBuffUI = selectItemUIGameobject.GetComponent<SelectItemUI>();
            selectBuffUI.Init(Model.instance.resourcesData.startBuffDatas, buffIconScale);
            selectBuffUI.onSelectedRewardData.AddListener(OnSelectedItem);
            selectBuffUI.onBoughtRewardData.AddListener(OnBoughtItem);
            selectBuffUI.onClosed.AddListener(OnClosedSelectItemUI);

            var currentBuffData = Model.instance.saveData.GetCurrentSelectedBuff();
            selectBuffUI.SetSelectedItem(currentBuffData);

            var selectButton = Instantiate(Model.instance.resourcesData.selectButtonUI);
            selectButton.transform.position = selectBuffButtonPosition;
            selectBuffButton = selectButton.GetComponent<Click3DUI>();
            selectBuffButton.onClicked.AddListener(OnClickedSelectBuffButton);
            selectBuffButtonAnimator = selectButton.GetComponent<Animator>();
        }

        void CreateCoinUI()
        {
            var coinObj = Instantiate(Model.instance.resourcesData.coinUI);
            coinObj.transform.position = coinUIPosition;
            coinUI = coinObj.GetComponent<CoinUI>();

            UpdateCoinUI();
        }

        /// <summary>
        /// Hides the top buttons and starts the exit sequence in FadeOut.
        /// </summary>
        void OnClickedPlayButton()
        {
            SetEnableTopButtonEnable(false);

            StartCoroutine(FadeOut());
            PlayClickSound();
        }

        void PlayClickSound()
        {
            Model.instance.soundEffect.PlayOneShot(Model.instance.resourcesData.clickSound);
        }

        /// <summary>
        /// Hides the top buttons while the panel is open; OnClosedSelectItemUI brings them back.
        /// </summary>
        void OnClickedSelectSkillButton()
        {
            SetEnableTopButtonEnable(false);

            selectSkillUI.gameObject.SetActive(true);
            selectSkillUI.SetEnableUI(true);

            PlayClickSound();
        }

        void OnClickedSelectBuffButton()
        {
            SetEnableTopButtonEnable(false);

            selectBuffUI.gameObject.SetActive(true);
            selectBuffUI.SetEnableUI(true);

            PlayClickSound();
        }

        /// <summary>
        /// Picks the save-data call by reward type and ignores any other type. For example, a Skill
        /// with id 3 calls OnSelectedStartSkill(3) and then rebuilds the skill icon from save data.
        /// </summary>
        void OnSelectedItem(IRewardData rewardData)
        {
            int id = rewardData.GetID();

            switch (rewardData.GetRewardType())
            {
                case RewardType.Buff:
                    Model.instance.saveData.OnSelectedStartBuff(id);
                    UpdateBuffIcon();
                    break;
                case RewardType.Skill:
                    Model.instance.saveData.OnSelectedStartSkill(id);
                    UpdateSkillIcon();
                    break;
            }
        }

        void UpdateCoinUI()
        {
            var amount = Model.instance.saveData.gold.ToString();
            coinUI.amount.SetText(amount);
        }

        /// <summary>
        /// A purchase unlocks the item, makes it the current choice, rebuilds its icon, then
        /// subtracts GetPrice from the saved gold and rewrites the coin text. The gold step runs
        /// for every reward type, including ones the switch ignores.
        /// </summary>
        void OnBoughtItem(IRewardData rewardData)
        {
            var rewardType = rewardData.GetRewardType();
            var id = rewardData.GetID();

            switch (rewardType)
            {
                case RewardType.Buff:
                    Model.instance.saveData.OnUnlockedBuff(id);
                    Model.instance.saveData.OnSelectedStartBuff(id);
                    UpdateBuffIcon();
                    break;
                case RewardType.Skill:
                    Model.instance.saveData.OnUnlockedSkill(id);
                    Model.instance.saveData.OnSelectedStartSkill(id);
                    UpdateSkillIcon();
                    break;
            }

            var price = rewardData.GetPrice();
            Model.instance.saveData.OnUsedGold(price);

            UpdateCoinUI();
        }

        /// <summary>
        /// Closes both panels, whichever was open, and shows the top buttons again.
        /// </summary>
        void OnClosedSelectItemUI()
        {
            selectSkillUI.gameObject.SetActive(false);
            selectBuffUI.gameObject.SetActive(false);

            SetEnableTopButtonEnable(true);
        }

        /// <summary>
        /// Reads the choice back from save data rather than from the panel. The new icon is
        /// parented to the select button, so it shows and hides with that button, then is moved to
        /// its fixed world position.
        /// </summary>
        void UpdateSkillIcon()
        {
            var data = Model.instance.saveData.GetCurrentSelectedSkill();

            var icon = data.GetIcon();

            if (currentSkillIcon != null)
            {
                Destroy(currentSkillIcon);
            }

            currentSkillIcon = Instantiate(icon, selectSkillButton.transform);
            currentSkillIcon.transform.position = skillIconPosition;
        }

        void UpdateBuffIcon()
        {
            var data = Model.instance.saveData.GetCurrentSelectedBuff();

            var icon = data.GetIcon();

            if (currentBuffIcon != null)
            {
                Destroy(currentBuffIcon);
            }

            currentBuffIcon = Instantiate(icon, selectBuffButton.transform);
            // If the buff icon has a RewardCrystal, its text is hidden.
            var rewardCrystal = currentBuffIcon.GetComponent<RewardCrystal>();

            if (rewardCrystal != null)
            {
                rewardCrystal.HideText();
            }

            currentBuffIcon.transform.position = buffIconPosition;
        }

        /// <summary>
        /// Walks the player out, hides it, spawns the warp effect at its last position and removes
        /// the effect after one second. It plays the warp sound and shakes the camera, waits half a
        /// second, stops the music, fades and disables the camera, then loads the game scene one
        /// frame later.
        /// </summary>
        IEnumerator FadeOut()
        {
            yield return MovePlayerCharacter(playerStandPosition, playerOutPosition);

            playerTransform.gameObject.SetActive(false);

            // play fx
            var warpEffect = Instantiate(Model.instance.resourcesData.warpEffect);
            warpEffect.transform.position = playerTransform.position;
            Destroy(warpEffect, 1f);

            Model.instance.soundEffect.PlayOneShot(Model.instance.resourcesData.warpSound);
            Model.instance.cameraShaker.ShakeCamera(shakeCameraWhileWarp, shakeCameraWhileWarp);
            yield return new WaitForSeconds(0.5f);

            Model.instance.bgm.Stop();

            yield return Model.instance.cameraEffect.FadeOut();

            Model.instance.mainCamera.enabled = false;

            Destructor();

            yield return null; // delay finish

            ChangeScene();
        }

        void Destructor()
        {
        }

        void ChangeScene()
        {
            SceneManager.LoadScene(gameSceneName);
        }

        /// <summary>
        /// Interpolates linearly by t / movePlayerPeriod each frame. With the 1 s period, after
        /// 0.25 s the walk from (0,0,0) to (0,0,30) is at z = 7.5. The loop ends once t reaches the
        /// period before the last Lerp hits 1, so the final line snaps to endPosition.
        /// </summary>
        IEnumerator MovePlayerCharacter(Vector3 startPosition, Vector3 endPosition)
        {
            float t = 0;

            playerAnimator.Play("Move");

            while (t < movePlayerPeriod)
            {
                playerTransform.position = Vector3.Lerp(startPosition, endPosition, t / movePlayerPeriod);
                t += Time.deltaTime;
                yield return null;
            }

            playerTransform.position = endPosition;
            playerAnimator.Play("Idle");
        }

        /// <summary>
        /// On first play only the play button is used: both select buttons are deactivated, and
        /// disabling only plays Outro on the play button without deactivating it. Otherwise the
        /// buttons' enabled flags and the icons follow the argument. Enabling reactivates the
        /// button objects before Intro, and disabling plays Outro and hides the objects later in
        /// DelayHideTopUI. The icons must exist before this runs, which Start ensures.
        /// </summary>
        void SetEnableTopButtonEnable(bool enable)
        {
            bool isFirstPlaying = Model.instance.saveData.isFirstPlay;

            if (isFirstPlaying)
            {
                playButton.enabled = enable;
                selectSkillButton.gameObject.SetActive(false); // disable buttons
                selectBuffButton.gameObject.SetActive(false);

                if (enable)
                {
                    playButtonGameObject.SetActive(true);
                    playButtonUIAnimator.Play(uiIntroAnimationName);
                }
                else
                {
                    playButtonUIAnimator.Play(uiOutroAnimationName);
                }
            }
            else
            {
                playButton.enabled = enable;
                selectSkillButton.enabled = enable;
                selectBuffButton.enabled = enable;
                currentSkillIcon.SetActive(enable);
                currentBuffIcon.SetActive(enable);

                if (enable)
                {
                    playButtonGameObject.SetActive(true);
                    selectSkillButton.gameObject.SetActive(true);
                    selectBuffButton.gameObject.SetActive(true);

                    playButtonUIAnimator.Play(uiIntroAnimationName);
                    selectSkillButtonAnimator.Play(uiIntroAnimationName);
                    selectBuffButtonAnimator.Play(uiIntroAnimationName);
                }
                else
                {
                    playButtonUIAnimator.Play(uiOutroAnimationName);
                    selectSkillButtonAnimator.Play(uiOutroAnimationName);
                    selectBuffButtonAnimator.Play(uiOutroAnimationName);

                    StartCoroutine(DelayHideTopUI());
                }

            }
        }
        /// <summary>
        /// Deactivates all three button objects after the Outro period. playButton.enabled alone
        /// tells whether the buttons were shown again, because SetEnableTopButtonEnable sets all
        /// three flags together.
        /// </summary>
        IEnumerator DelayHideTopUI()
        {
            yield return new WaitForSeconds(uiAnimationPeriod);

            // Buttons shown again during the wait stay shown.
            if (playButton.enabled)
            {
                yield break;
            }
            playButtonGameObject.SetActive(false);
            selectSkillButton.gameObject.SetActive(false);
            selectBuffButton.gameObject.SetActive(false);
        }
    }
}
