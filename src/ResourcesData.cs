/*
 * Loads and holds the game's shared assets from Unity Resources: setup prefabs, player units, buff
 * and skill rewards, UI, drop items, materials and audio. LoadResources is a coroutine that runs
 * the loaders in a fixed order, waits frames between stages and forces garbage collection twice.
 * Callers must run it to completion before they read the fields. After that, the reward pickers
 * draw random, non-repeating buffs or skills of a given tier. The stage helpers build Resources
 * paths from a tier number and a stage name; random stage choice relies on tiersData from the
 * first stage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ZenroTia
{
    public class ResourcesData
    {
        public GameObject cameraObject;
        public GameObject canvasObject;
        public GameObject worldLightObject;
        public PlayerUnitData[] playerUnitDatas;
        /// <summary>
        /// Every BuffData and SkillData found in the buff reward folder, combined as IRewardData.
        /// </summary>
        public IRewardData[] buffRewardData;
        /// <summary>
        /// The same for the skill reward folder; GetSkillRewardData casts these entries back to
        /// SkillData.
        /// </summary>
        public IRewardData[] skillRewardData;
        /// <summary>
        /// Buff assets in the buff reward folder that are flagged isStarterBuff.
        /// </summary>
        public BuffData[] startBuffDatas;
        /// <summary>
        /// Skill assets in the skill reward folder that are flagged isStarterSkill.
        /// </summary>
        public SkillData[] startSkillDatas;
        public GameObject gameoverPrefab;
        public GameObject playerStaminaUI;
        public GameObject warpEffect;
        public GameObject healEffect;
        public RewardCrystal emptyRewardCrystal;
        public GameObject messageUI;
        public GameObject aimerUI;
        public GameObject selectSkillUI;
        public GameObject skillUI;
        public GameObject moveUI;
        public GameObject reportRewardUI;
        public GameObject playButtonUI;
        public GameObject selectButtonUI;
        public GameObject selectItemUI;
        public GameObject itemUIButton;
        public GameObject coinUI;
        public GameObject gameSceneCoinUI;
        public Material blackFadeMaterial;
        public Material pinchMaterial;
        public GameObject bronzeCoin;
        public GameObject silverCoin;
        public GameObject goldCoin;
        public GameObject heart;
        public GameObject defaultDamageText;
        public GameObject healText;
        public GameObject criticalDamageText;
        public GameObject goldDamageText;
        public StageTiersData tiersData;
        public AudioClip homeSound;
        public AudioClip battleSound;
        public AudioClip warpSound;
        public AudioClip warpSound2;
        public AudioClip clickSound;

        /// <summary>
        /// Paths are relative to a Resources folder, as Resources.Load expects, and leave out file
        /// extensions.
        /// </summary>
        const string CameraPath = "SetupResources/Camera";
        const string CanvasPath = "SetupResources/Canvas";
        const string WorldLightPath = "SetupResources/WorldLight";

        /// <summary>
        /// Folder paths, read with Resources.LoadAll to get every asset of a type inside them.
        /// </summary>
        const string PlayerUnitDataPath = "ScriptableObjects/PlayerUnitDatas/";
        const string PurchasePlayerUnitDataPath = "ScriptableObjects/PurchasePlayerUnitDatas/";
        const string BuffRewardDatasPath = "ScriptableObjects/BuffRewardDatas/";
        const string SkillRewardDatasPath = "ScriptableObjects/SkillRewardDatas/";

        const string DamageTextPath = "Prefabs/DamageText/DamageText";
        const string HealTextPath = "Prefabs/DamageText/HealText";
        const string CriticalDamageTextPath = "Prefabs/DamageText/CriticalDamageText";
        const string GoldTextPath = "Prefabs/DamageText/GoldText";
        /// <summary>
        /// Public, so code outside this class can use the same path.
        /// </summary>
        public const string TierDataPath = "ScriptableObjects/TiersData/Tiersdata";

        /// <summary>
        /// Root for stage prefabs; the tier number, a slash and a stage name are appended, so tier
        /// 3 with stage Boss gives Prefabs/Stages/Tier3/Boss.
        /// </summary>
        const string StageRootPath = "Prefabs/Stages/Tier";

        const string PlayerStaminaUIPath = "Prefabs/UI/PlayerStaminaUI";
        const string GameOverPrefabPath = "Prefabs/UI/GameOverUI";
        const string WarpEffectPath = "Prefabs/Effect/WarpEffect";
        const string HealEffectPath = "Prefabs/Effect/HealEffect";
        const string EmptyRewardCrystalPath = "Prefabs/RewardCrystal/EmptyRewardCrystal";
        const string MessageUIPath = "Prefabs/UI/ShowMessageUI";
        const string AimerUIPath = "Prefabs/UI/Aimer";
        const string SelectSkillUIPath = "Prefabs/UI/SelectSkillUI";
        const string SkillUIPath = "Prefabs/UI/SkillButtonUI";
        const string MoveUIPath = "Prefabs/UI/MoveUI";
        const string ReportRewardUIPath = "Prefabs/UI/ReportRewardUI";
        const string PlayButtonUIPath = "Prefabs/UI/PlayButtonUI";
        const string ItemUIButtonPath = "Prefabs/UI/ItemUIButton";
        const string SelectItemUIPath = "Prefabs/UI/SelectItemUI";
        const string selectButtonUIPath = "prefabs/UI/SelectButtonUI";
        const string coinUIPath = "prefabs/UI/CoinUI";
        const string gameSceneCoinUIPath = "prefabs/UI/GameSceneCoinUI";

        const string bronzeCoinPath = "Prefabs/DropItem/BronzeCoin";
        const string silverCoinPath = "Prefabs/DropItem/SilverCoin";
        const string goldCoinPath = "Prefabs/DropItem/GoldCoin";
        const string heartPath = "Prefabs/DropItem/Heart";

        const string BlackFadeMaterialPath = "Materials/BlackFade";
        const string PinchEffectMaterialPath = "Materials/BlackFade";

        const string HomeSoundPath = "Sounds/HomeSound";
        const string BattleSoundPath = "Sounds/BattleSound";
        const string WarpSoundPath = "Sounds/WarpSound";
        const string WarpSound2Path = "Sounds/WarpSound2";
        const string ClickSoundPath = "Sounds/ClickSound";


        /// <summary>
        /// Upper bound for tiers; SkillData clamps its tier to this in the inspector.
        /// </summary>
        public const int MaxTiers = 10;

        /// <summary>
        /// Each yield return null waits one frame, which spreads the synchronous loads across
        /// several frames. A nested loader IEnumerator that is yielded runs to completion before
        /// the next step, as Unity coroutines do.
        /// </summary>
        public IEnumerator LoadResources()
        {
            yield return LoadSetupResources();
            LoadPlayerUnitDatas();
            yield return null;
            LoadBuffDatas();
            // Forcing a collection and waiting for finalizers frees the temporary arrays and lists
            // from the previous loads at this point; the frame blocks while this runs.
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
            LoadDropItem();
            yield return null;
            // Waits until both streamed music clips have finished loading.
            yield return LoadAudio();
            yield return null;
            LoadUIAsset();
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
        }

        IEnumerator LoadSetupResources()
        {
            cameraObject = Resources.Load<GameObject>(CameraPath);
            canvasObject = Resources.Load<GameObject>(CanvasPath);
            worldLightObject = Resources.Load<GameObject>(WorldLightPath);
            blackFadeMaterial = Resources.Load<Material>(BlackFadeMaterialPath);
            pinchMaterial = Resources.Load<Material>(PinchEffectMaterialPath);
            // A frame break between the setup assets and the tiers data.
            yield return null;
            tiersData = Resources.Load<StageTiersData>(TierDataPath);
        }

        void LoadPlayerUnitDatas()
        {
            // Loads every PlayerUnitData in the folder; the array is empty if the folder has none.
            playerUnitDatas = Resources.LoadAll<PlayerUnitData>(PlayerUnitDataPath);
        }

        void LoadBuffDatas()
        {
            // Each reward folder is scanned for both BuffData and SkillData, so a folder may mix
            // the two types.
            buffRewardData = GetRewardDatas(BuffRewardDatasPath);
            skillRewardData = GetRewardDatas(SkillRewardDatasPath);
            // Starter skills come from a fresh LoadAll of the skill folder, filtered by
            // isStarterSkill; a starter skill still stays in skillRewardData as well.
            SkillData[] tempSkillData = Resources.LoadAll<SkillData>(SkillRewardDatasPath);
            int count = tempSkillData.Length;
            List<SkillData> starterSkillDatas = new List<SkillData>();
            for (int i = 0; i < count; i++)
            {
                if (tempSkillData[i].isStarterSkill)
                {
                    starterSkillDatas.Add(tempSkillData[i]);
                }
            }
            startSkillDatas = starterSkillDatas.ToArray();

            // The same filter for buffs: only entries flagged isStarterBuff in the buff folder
            // become startBuffDatas.
            BuffData[] tempBuffData = Resources.LoadAll<BuffData>(BuffRewardDatasPath);
            count = tempBuffData.Length;
            List<BuffData> starterBuffDatas = new List<BuffData>();
            for (int i = 0; i < count; i++)
            {
                if (tempBuffData[i].isStarterBuff)
                {
                    starterBuffDatas.Add(tempBuffData[i]);
                }
            }
            startBuffDatas = starterBuffDatas.ToArray();

        }

        void LoadUIAsset()
        {
            // Plain synchronous loads; a missing path leaves its field null, because
            // Resources.Load returns null for absent assets.
            gameoverPrefab = Resources.Load<GameObject>(GameOverPrefabPath);
            defaultDamageText = Resources.Load<GameObject>(DamageTextPath);
            healText = Resources.Load<GameObject>(HealTextPath);
            criticalDamageText = Resources.Load<GameObject>(CriticalDamageTextPath);
            goldDamageText = Resources.Load<GameObject>(GoldTextPath);
            warpEffect = Resources.Load<GameObject>(WarpEffectPath);
            healEffect = Resources.Load<GameObject>(HealEffectPath);
            emptyRewardCrystal = Resources.Load<RewardCrystal>(EmptyRewardCrystalPath);
            playerStaminaUI = Resources.Load<GameObject>(PlayerStaminaUIPath);
            messageUI = Resources.Load<GameObject>(MessageUIPath);
            aimerUI = Resources.Load<GameObject>(AimerUIPath);
            selectSkillUI = Resources.Load<GameObject>(SelectSkillUIPath);
            skillUI = Resources.Load<GameObject>(SkillUIPath);
            moveUI = Resources.Load<GameObject>(MoveUIPath);
            reportRewardUI = Resources.Load<GameObject>(ReportRewardUIPath);
            playButtonUI = Resources.Load<GameObject>(PlayButtonUIPath);
            itemUIButton = Resources.Load<GameObject>(ItemUIButtonPath);
            selectItemUI = Resources.Load<GameObject>(SelectItemUIPath);
            selectButtonUI = Resources.Load<GameObject>(selectButtonUIPath);
            coinUI = Resources.Load<GameObject>(coinUIPath);
            gameSceneCoinUI = Resources.Load<GameObject>(gameSceneCoinUIPath);
        }

        void LoadDropItem()
        {
            bronzeCoin = Resources.Load<GameObject>(bronzeCoinPath);
            silverCoin = Resources.Load<GameObject>(silverCoinPath);
            goldCoin = Resources.Load<GameObject>(goldCoinPath);
            heart = Resources.Load<GameObject>(heartPath);
        }

        IEnumerator LoadAudio()
        {
            // The two music clips use LoadAsync and are checked once per frame until isDone, then
            // read from request.asset; the short effect sounds load synchronously.
            ResourceRequest request = Resources.LoadAsync<AudioClip>(HomeSoundPath);
            while (!request.isDone)
            {
                yield return null;
            }
            // The as cast gives null if the asset is missing or is not an AudioClip.
            homeSound = request.asset as AudioClip;
            request = Resources.LoadAsync<AudioClip>(BattleSoundPath);
            while (!request.isDone)
            {
                yield return null;
            }
            battleSound = request.asset as AudioClip;
            warpSound = Resources.Load<AudioClip>(WarpSoundPath);
            warpSound2 = Resources.Load<AudioClip>(WarpSound2Path);
            yield return null;
            clickSound = Resources.Load<AudioClip>(ClickSoundPath);
        }

        /// <summary>
        /// Asks tiersData for a random stage name in the tier and builds its path the same way as
        /// GetStagePath, so LoadResources must already have set tiersData.
        /// </summary>
        public string LoadRandomStageDataPath(int tier)
        {
            string randomStage = tiersData.GetRandomStageName(tier);
            return StageRootPath + tier + "/" + randomStage;
        }
        public string GetStagePath(int tier, string stageName)
        {
            return StageRootPath + tier + "/" + stageName;
        }

        /// <summary>
        /// Returns up to numbers buff rewards of exactly this tier, in random order and without
        /// repeating an entry. Example: with 5 matching buffs and numbers 3, each of the three
        /// draws removes its pick from the pool. With 2 matching buffs the result has length 2, and
        /// with none it is empty.
        /// </summary>
        public IRewardData[] GetBuffRewardData(int tier, int numbers = 1)
        {
            List<IRewardData> buffResult = new List<IRewardData>();
            int count = buffRewardData.Length;
            for (int i = 0; i < count; i++)
            {
                if (buffRewardData[i].GetTier() == tier)
                {
                    buffResult.Add(buffRewardData[i]);
                }
            }

            // The clamp keeps the draw loop from running past the pool.
            int finalNumbers = Mathf.Min(buffResult.Count, numbers);
            IRewardData[] result = new IRewardData[finalNumbers];
            for (int i = 0; i < finalNumbers; i++)
            {
                // Random.Range with int arguments excludes the upper bound, so j is always a valid
                // index; RemoveAt keeps later draws distinct.
                int j = UnityEngine.Random.Range(0, buffResult.Count);
                result[i] = buffResult[j];
                buffResult.RemoveAt(j);
            }         
            return result;
        }

        /// <summary>
        /// Works like GetBuffRewardData, but first skips any reward the player already holds in
        /// playerSkillData, then filters by tier.
        /// </summary>
        public IRewardData[] GetSkillRewardData(List<SkillData> playerSkillData, int tier,int numbers = 1)
        {
            List<IRewardData> skillResult = new List<IRewardData>();
            int count = skillRewardData.Length;
            for (int i = 0; i < count; i++)
            {
                // BuffData entries cast to null here, and Contains(null) is false unless the
                // player list holds a null.
                SkillData _skillData = skillRewardData[i] as SkillData;
                if (playerSkillData.Contains(_skillData))
                {
                    continue;
                }
                if (skillRewardData[i].GetTier() == tier)
                {
                    skillResult.Add(skillRewardData[i]);
                }
            }

            // The same clamp and draw-without-replacement as the buff picker.
            int finalNumbers = Mathf.Min(skillResult.Count, numbers);
            IRewardData[] result = new IRewardData[finalNumbers];
            for (int i = 0; i < finalNumbers; i++)
            {
                int j = UnityEngine.Random.Range(0, skillResult.Count);
                result[i] = skillResult[j];
                skillResult.RemoveAt(j);
            }
            return result;
        }

        /// <summary>
        /// Loads both reward kinds from one folder into a single IRewardData array, BuffData
        /// entries first and then SkillData; an empty folder gives an empty array.
        /// </summary>
        IRewardData[] GetRewardDatas(string path)
        {
            IRewardData[] buffDatas = Resources.LoadAll<BuffData>(path);
            IRewardData[] skillDatas = Resources.LoadAll<SkillData>(path);
            List<IRewardData> result = new List<IRewardData>();
            if(buffDatas != null)
                result.AddRange(buffDatas);
            if (skillDatas != null)
                result.AddRange(skillDatas);
            return result.ToArray();
        }

    }
}
