/*
 * Holds the player's persistent progress: chosen character, first-play flag, gold, unlocked skill
 * and buff IDs, and the chosen starting skill and buff. Each value lives in its own file through
 * PersistenceData. LoadSaveData reads them over several frames, and each On... method updates one
 * field and immediately rewrites that one file. Lookups resolve the selected IDs against
 * Model.instance.resourcesData. DeleteSaveData removes every file so the next load returns the
 * defaults.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace ZenroTia
{
    public class SaveData
    {
        /// <summary>
        /// Each constant is a file name under the persistent data path, so renaming one leaves any
        /// existing save under the old name unread.
        /// </summary>
        const string selectedCharacterIDSaveData = "selected characterID";
        const string isFirstPlaySaveData = "isFirstPlay";

        const string unlockedSkillIDSaveData   = "UnlockedSkill";
        const string unlockedBuffIDSaveData    = "UnlockedBuff";

        const string selectedStartSkillIDSaveData = "SelectedSkill";
        const string selectedStartBuffIDSaveData = "SelectedBuff";

        const string goldSaveData = "Gold";

        // load data
        public int selectedPlayerCharacterID;
        public int selectedStartSkillID;
        public int selectedStartBuffID;
        /// <summary>
        /// These initial values apply until loading. The load defaults repeat them, except the
        /// character ID, which falls back to whatever the field holds at load time.
        /// </summary>
        public bool isFirstPlay = true;
        public int gold = 100;

        /// <summary>
        /// Both lists start empty, so every unlock check returns false until LoadSaveData replaces
        /// them.
        /// </summary>
        private List<int> unlockedSkillID = new List<int>();
        private List<int> unlockedBuffID = new List<int>();

        /// <summary>
        /// Yields between groups, so under StartCoroutine the reads spread over four frames.
        /// Callers must let it finish before relying on the lists or the selected start items.
        /// </summary>
        public IEnumerator LoadSaveData()
        {
            LoadSelectedCharacter();
            LoadIsFirstPlay();
            LoadGold();

            yield return null;

            LoadUnlockedSkillID();


            yield return null;

            LoadUnlockedBuffID();

            yield return null;

            LoadSelectedItem();
        }

        void LoadSelectedCharacter()
        {
            // Passing the current field as the default leaves it unchanged when no file exists.
            selectedPlayerCharacterID = PersistenceData.LoadData<int>(selectedCharacterIDSaveData,
                selectedPlayerCharacterID);
        }

        void LoadIsFirstPlay()
        {
            isFirstPlay = PersistenceData.LoadData<bool>(isFirstPlaySaveData, true);
        }

        void LoadUnlockedSkillID()
        {
            // With no saved file, ID 0 counts as unlocked from the start.
            List<int> defaultSkillIDList = new List<int> { 0 };
            unlockedSkillID = PersistenceData.LoadData<List<int>>(unlockedSkillIDSaveData,
                defaultSkillIDList);
        }

        void LoadUnlockedBuffID()
        {
            List<int> defaultBuffIDList = new List<int> { 0 };
            unlockedBuffID = PersistenceData.LoadData<List<int>>(unlockedBuffIDSaveData, defaultBuffIDList);
        }

        void LoadGold()
        {
            gold = PersistenceData.LoadData<int>(goldSaveData, 100);
        }

        void LoadSelectedItem()
        {
            selectedStartBuffID = PersistenceData.LoadData<int>(selectedStartBuffIDSaveData, 0);
            selectedStartSkillID = PersistenceData.LoadData<int>(selectedStartSkillIDSaveData, 0);
        }

        public PlayerUnitData GetSelectedPlayerCharacter()
        {
            var datas = Model.instance.resourcesData.playerUnitDatas;
            foreach (var data in datas)
            {
                if (data.id == selectedPlayerCharacterID)
                {
                    return data;
                }
            }

            // Returns null when no player unit data has the selected ID, so callers must handle
            // that.
            return null;
        }

        public bool IsSkillUnlocked(int skillID)
        {
            return unlockedSkillID.Contains(skillID);
        }

        public bool IsBuffUnlocked(int buffID)
        {
            return unlockedBuffID.Contains(buffID);
        }

        public bool IsBought(IRewardData rewardData)
        {
            RewardType type = rewardData.GetRewardType();
            int id = rewardData.GetID();
            // Only Buff and Skill rewards are tracked; any other type reports not bought.
            switch (type)
            {
                case RewardType.Buff:
                    return IsBuffUnlocked(id);
                case RewardType.Skill:
                    return IsSkillUnlocked(id);
                default:
                    return false;
            }
        }

        public bool CanBuy(IRewardData rewardData)
        {
            // Equal gold is enough: with 100 gold and a price of 100 this returns true. Nothing is
            // deducted here; OnUsedGold does that.
            return gold >= rewardData.GetPrice();
        }

        public SkillData GetCurrentSelectedSkill()
        {
            SkillData[] skillDatas = Model.instance.resourcesData.startSkillDatas;
            for (int length = skillDatas.Length, i = 0; i < length; i++)
            {
                if (skillDatas[i].skillID == selectedStartSkillID)
                {
                    return skillDatas[i];
                }
            }

            // Falls back to the first start skill when the saved ID has no match. An empty array
            // would throw here.
            return skillDatas[0];
        }

        public BuffData GetCurrentSelectedBuff()
        {
            BuffData[] buffDatas = Model.instance.resourcesData.startBuffDatas;
            for (int length = buffDatas.Length, i = 0; i < length; i++)
            {
                if (buffDatas[i].buffID == selectedStartBuffID)
                {
                    return buffDatas[i];
                }
            }

            // Same fallback as for skills: the first start buff, which requires a non-empty array.
            return buffDatas[0];
        }

        public void OnSelectedCharacter(int characterID)
        {
            selectedPlayerCharacterID = characterID;
            PersistenceData.SaveData<int>(selectedCharacterIDSaveData, selectedPlayerCharacterID);
        }

        public void OnPlayedTutorial()
        {
            isFirstPlay = false;
            PersistenceData.SaveData<bool>(isFirstPlaySaveData, isFirstPlay);
        }

        public void OnAddedGold(int _gold)
        {
            gold += _gold;
            PersistenceData.SaveData<int>(goldSaveData, gold);
        }

        public void OnUsedGold(int _gold)
        {
            // No lower bound: spending 150 with 100 gold stores -50, so the amount is checked only
            // where CanBuy is used.
            gold -= _gold;
            PersistenceData.SaveData<int>(goldSaveData, gold);
        }

        public void OnUnlockedSkill(int id)
        {
            // Add does not check for duplicates, so unlocking an ID twice stores it twice.
            // Contains still reports it correctly.
            unlockedSkillID.Add(id);
            PersistenceData.SaveData(unlockedSkillIDSaveData, unlockedSkillID);
        }

        public void OnUnlockedBuff(int id)
        {
            unlockedBuffID.Add(id);
            PersistenceData.SaveData(unlockedBuffIDSaveData, unlockedBuffID);
        }

        public void OnSelectedStartSkill(int skillID)
        {
            selectedStartSkillID = skillID;
            PersistenceData.SaveData(selectedStartSkillIDSaveData, selectedStartSkillID);
        }

        public void OnSelectedStartBuff(int buffID)
        {
            selectedStartBuffID = buffID;
            PersistenceData.SaveData(selectedStartBuffIDSaveData, selectedStartBuffID);
        }
        
        /// <summary>
        /// Static and file-only: an already loaded instance keeps its field values until it loads
        /// again.
        /// </summary>
        public static void DeleteSaveData()
        {
            PersistenceData.DeleteFile(selectedCharacterIDSaveData);
            PersistenceData.DeleteFile(isFirstPlaySaveData);
            PersistenceData.DeleteFile(unlockedSkillIDSaveData);
            PersistenceData.DeleteFile(unlockedBuffIDSaveData);
            PersistenceData.DeleteFile(selectedStartSkillIDSaveData);
            PersistenceData.DeleteFile(selectedStartBuffIDSaveData);
            PersistenceData.DeleteFile(goldSaveData);
        }
    }
}
