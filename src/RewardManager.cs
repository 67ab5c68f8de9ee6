/*
 * Spawns a stage's clear rewards as selectable crystals and then settles the player's pick. The
 * constructor builds a hidden report UI and subscribes to the global crystal-selected and
 * report-clicked events, and Destructor removes those same two listeners. SpawnRewardCoroutine
 * places the treasure box and fetches reward data for the stage's reward type. It then reveals one
 * crystal per returned entry at the stage's spawn points and caches each one. On selection, the
 * unpicked cached crystals are destroyed, the picked one animates toward the player, the report UI
 * is shown, and the buff or skill is handed over through game events.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ZenroTia
{
    /// <summary>
    /// 관리 스테이지 보상
    /// </summary>
    public class RewardManager
    {
        /// <summary>
        /// Created by SpawnRewardCoroutine and hidden on selection, so a selection expects a spawn
        /// to have run first.
        /// </summary>
        private GameObject treasureBox;
        private ReportRewardUI reportRewardUI; // 보상 상세 리포트 UI

        /// <summary>
        /// Set at each spawn; GetRewardDatas switches on it to pick the data source.
        /// </summary>
        private GiveRewardType currentGiveRewardType;

        /// <summary>
        /// Crystals revealed in the current round, kept so a selection can destroy the ones not
        /// picked; emptied after every selection.
        /// </summary>
        private List<RewardCrystal> cachedRewardCrystals = new List<RewardCrystal>();

        /// <summary>
        /// Added to the player's position with x set to 0; a player at (4, 0, 10) puts the report
        /// at (0, 20, 25).
        /// </summary>
        private Vector3 rewardReportOffsetPosition = new Vector3(0f, 20f, 15f); // 보상 정보 리포트 위치

        public RewardManager()
        {
            // 보상 리포트 UI 생성
            GameObject reportRewardObj = GameObject.Instantiate<GameObject>(Model.instance.resourcesData.reportRewardUI);

            // InitEvent runs before the object is deactivated, and the UI stays hidden until
            // ShowRewardDetails turns it on.
            reportRewardUI = reportRewardObj.GetComponent<ReportRewardUI>();
            reportRewardUI.InitEvent();
            reportRewardObj.SetActive(false);

            //------------------------------------------------------------------------------------------
            // 전역 이벤트 등록
            Model.instance.gameEvent.onPlayerSelectedCrystal.AddListener(OnSelectedRewardCrystal); // 보상 크리스탈 선택됨
            // Paired with RemoveListener in Destructor; without that call the events keep pointing
            // at this instance.
            Model.instance.gameEvent.onPlayerClickedReportReward.AddListener(OnCloseRewardDetails); // 플레이어가 보상 리포트 UI 클릭
        }

        public IEnumerator SpawnRewardCoroutine(Stage currentStage)
        {
            this.treasureBox = GameObject.Instantiate<GameObject>(currentStage.treasureBoxPrefab, currentStage.transform);
            this.treasureBox.transform.localPosition = currentStage.spawnTreasurePoint;
            this.currentGiveRewardType = currentStage.clearRewardType;

            // Scaled-time wait, so it stretches or pauses with Time.timeScale.
            yield return new WaitForSeconds(currentStage.spawnRewardDelay);

            // Asks for as many rewards as the stage has spawn points.
            int rewardChoices = currentStage.spawnRewardsPoints.Length; // 플레이어에게 주어지는 보상 숫자

            // 보상 준비
            IRewardData[] rewardDatas = this.GetRewardDatas(currentStage, rewardChoices);
            // Loops over the count actually returned, so a source that supplies fewer entries than
            // spawn points produces fewer crystals.
            rewardChoices = rewardDatas.Length;

            WaitForSeconds rewardWaitForSecond = new WaitForSeconds(currentStage.rewardDelay);

            for (int i = 0; i < rewardChoices; i++)
            {
                GameObject prefab = rewardDatas[i].GetIcon();
                // 보상 오브젝트 생성
                GameObject rewardCrystalObject = GameObject.Instantiate<GameObject>(prefab);

                // 아이콘 프리팹이 크리스탈이 아닐때
                RewardCrystal rewardCrystal = rewardCrystalObject.GetComponent<RewardCrystal>();
                // The icon prefab has no RewardCrystal, so it is wrapped in an empty crystal
                // instance and centred on that crystal's origin.
                if (rewardCrystal == null)
                {
                    rewardCrystal = GameObject.Instantiate<RewardCrystal>(Model.instance.resourcesData.emptyRewardCrystal);
                    rewardCrystalObject.transform.SetParent(rewardCrystal.transform);
                    rewardCrystalObject.transform.localPosition = Vector3.zero;
                }

                // 비활성화 후 배치
                rewardCrystal.gameObject.SetActive(false);
                // Placed and initialised while inactive so the crystal appears only after the warp
                // effect below.
                rewardCrystal.transform.SetParent(currentStage.transform);
                rewardCrystal.transform.localPosition = currentStage.spawnRewardsPoints[i];
                rewardCrystal.Init(rewardDatas[i]);

                // 보상이 나타나는 Warp Effect
                GameObject warpEffect = GameObject.Instantiate<GameObject>(Model.instance.resourcesData.warpEffect, currentStage.transform);
                warpEffect.transform.localPosition = currentStage.spawnRewardsPoints[i];
                GameObject.Destroy(warpEffect, 1f);
                Model.instance.soundEffect.PlayOneShot(Model.instance.resourcesData.warpSound2);
                Model.instance.cameraShaker.ShakeCamera(0.3f, 0.3f);

                // Realtime wait, unaffected by timeScale, unlike the shared rewardDelay wait at
                // the end of each iteration.
                yield return new WaitForSecondsRealtime(0.3f);
                rewardCrystal.gameObject.SetActive(true);

                // Added only after activation, so a selection made during spawning sees only the
                // crystals already revealed.
                this.cachedRewardCrystals.Add(rewardCrystal);
                yield return rewardWaitForSecond;
            }
        }

        /// <summary>
        /// 보상 {현재 스테이지 데이터, 보상 숫자} -> 보상 데이터 
        /// </summary>
        /// <param name="numbers">보상 숫자</param>
        private IRewardData[] GetRewardDatas(Stage currentStage, int numbers)
        {
            // Only Buff and Skill have a data source; any other type returns null.
            switch (currentGiveRewardType)
            {
                case GiveRewardType.Buff:
                    return Model.instance.resourcesData.GetBuffRewardData(currentStage.rewardTier, numbers);

                case GiveRewardType.Skill:
                    // The player's current skill list is passed along with the tier and count.
                    List<SkillData> skillDatas = Model.instance.gameFunction.GetPlayerSkillData();
                    return Model.instance.resourcesData.GetSkillRewardData(skillDatas, currentStage.rewardTier, numbers);

                default:
                    return null;
            }
        }

        /// <summary>
        /// 보상 크리스탈 선택됨
        /// </summary>
        public void OnSelectedRewardCrystal(RewardCrystal crystal)
        {
            // Runs on the selected crystal's MonoBehaviour, so the coroutine stops if that object
            // is destroyed or deactivated.
            crystal.StartCoroutine(SelectedPickOneRewardCrystalEnumerator(crystal));
        }

        /// <summary>
        /// 보상 크리스탈 선택시 캐싱된 다른 크리스탈 전부 삭제하고 선택된 보상 지급
        /// </summary>
        private IEnumerator SelectedPickOneRewardCrystalEnumerator(RewardCrystal crystal)
        {
            this.treasureBox.SetActive(false);
            Vector3 playerPosition = Model.instance.gameFunction.GetPlayerPosition();
            for (int i = 0; i < cachedRewardCrystals.Count; i++)
            {
                // Reference comparison; the chosen crystal is kept and only its text is hidden.
                if (cachedRewardCrystals[i] == crystal)
                {
                    // 보상을 선택한경우
                    cachedRewardCrystals[i].HideText();
                }
                else
                {
                    // 캐싱된 크리스탈들 제거
                    GameObject.Destroy(cachedRewardCrystals[i].gameObject);
                }
            }

            // Cleared after the loop so indices stay valid while iterating.
            cachedRewardCrystals.Clear();

            // Waits for the crystal's own selection sequence; playerPosition was read beforehand,
            // so the effect below spawns where the player stood at selection.
            yield return crystal.SelectedEnumerator(playerPosition);

            // 아이템 획득 이펙트 생성
            GameObject effect = GameObject.Instantiate<GameObject>(crystal.buffEffect);
            effect.transform.position = playerPosition;
            GameObject.Destroy(effect, 1f);
            // Listeners receive an effect that is already set to be destroyed after 1 second.
            Model.instance.gameEvent.onSpawnEffect.Invoke(effect);

            // 리포트 보상 UI 표시
            ShowRewardDetails(crystal);

            // 보상 텍스트 표시후 보상
            GiveRewardToPlayer(crystal);

            // Last step, because destroying the crystal also ends this coroutine, which it hosts.
            GameObject.Destroy(crystal.gameObject);
        }

        /// <summary>
        /// 보상 상세 정보 표시
        /// </summary>
        private void ShowRewardDetails(RewardCrystal crystal)
        {
            Vector3 playerPosition = Model.instance.gameFunction.GetPlayerPosition();
            reportRewardUI.gameObject.SetActive(true);
            // Zeroing x centres the report at world x = 0 whatever the player's sideways position.
            playerPosition.x = 0f;
            reportRewardUI.transform.position = playerPosition + rewardReportOffsetPosition;
            reportRewardUI.SetRewardData(crystal.rewardData);
        }

        /// <summary>
        /// 보상 리포트 UI 제거
        /// </summary>
        private void OnCloseRewardDetails()
        {
            // Selection is reported finished before the outro plays; the UI is only animated here,
            // not deactivated.
            Model.instance.gameEvent.onPlayerFinishedSelectReward.Invoke();
            this.reportRewardUI.animator.Play("Outro");
        }

        /// <summary>
        /// 보상 TYPE에 따라 플레이어에게 보상 부여
        /// </summary>
        private void GiveRewardToPlayer(RewardCrystal crystal)
        {
            UnitActor player = Model.instance.gameFunction.GetPlayerActor();

            // The reward data is cast with as to match its declared type; reward types other than
            // Buff and Skill grant nothing.
            switch (crystal.rewardData.GetRewardType())
            {
                case RewardType.Buff:

                    BuffData buff = crystal.rewardData as BuffData;
                    Model.instance.gameEvent.onUnitAddBuff.Invoke(player, buff);
                    break;

                case RewardType.Skill:

                    SkillData skill = crystal.rewardData as SkillData;
                    Model.instance.gameEvent.onUnitAddedSkill.Invoke(player, skill);
                    break;
            }
        }

        /// <summary>
        /// 해제
        /// </summary>
        public void Destructor()
        {
            // Call when the manager is discarded so the global events drop both handlers.
            Model.instance.gameEvent.onPlayerSelectedCrystal.RemoveListener(OnSelectedRewardCrystal);
            Model.instance.gameEvent.onPlayerClickedReportReward.RemoveListener(OnCloseRewardDetails);
        }
    }
}
