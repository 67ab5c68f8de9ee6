/*
 * Checks the rules of the save, of reward draws and tiers, and of event channel order. Load drains
 * SaveData's loading routine synchronously. Tests that need the booted Model call Rules.Boot, and
 * the others use Play.Fresh with Resources. Save tests write through the On methods and read back
 * with a fresh Load, so the values must come from the stored files.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace ZenroTia.Tests
{
    /// <summary>
    /// The rules of the save, of the assets' reward draws and tiers, and of the event channels.
    /// </summary>
    public class SaveRuleTests
    {
        /// <summary>
        /// Resources folders of the skill and buff reward assets.
        /// </summary>
        const string Skills = "ScriptableObjects/SkillRewardDatas/";
        const string Buffs = "ScriptableObjects/BuffRewardDatas/";

        /// <summary>
        /// Drains the loading enumerator without a frame loop, so the returned save holds what is
        /// stored or the defaults.
        /// </summary>
        static SaveData Load()
        {
            var saveData = new SaveData();
            for (IEnumerator routine = saveData.LoadSaveData(); routine.MoveNext();)
            {
            }
            return saveData;
        }

        [Fact]
        public void ADeletedSaveLoadsTheDefaults()
        {
            Play.Fresh();
            var saved = Load();
            saved.OnSelectedCharacter(3);
            saved.OnUnlockedSkill(5);
            saved.OnUnlockedBuff(6);
            saved.OnSelectedStartSkill(5);
            saved.OnSelectedStartBuff(6);
            saved.OnUsedGold(30);
            saved.OnPlayedTutorial();

            // After deleting, a new load must give the defaults: character, starter skill and
            // starter buff 0, 100 gold and first play, with skill and buff 0 unlocked and the
            // unlocks made above gone.
            SaveData.DeleteSaveData();
            var loaded = Load();
            Assert.Equal((0, 0, 0, 100, true), (loaded.selectedPlayerCharacterID, loaded.selectedStartSkillID, loaded.selectedStartBuffID, loaded.gold, loaded.isFirstPlay));
            Assert.True(loaded.IsSkillUnlocked(0) && loaded.IsBuffUnlocked(0));
            Assert.False(loaded.IsSkillUnlocked(5) || loaded.IsBuffUnlocked(6));
        }

        [Fact]
        public void ADamagedSaveFileLoadsItsDefault()
        {
            Play.Fresh();
            var saved = Load();
            saved.OnAddedGold(5);
            saved.OnUnlockedSkill(4);
            // Overwrites the stored Gold and UnlockedSkill files with text that must not parse;
            // each bad file falls back to its own default (100 gold, skill 0) rather than the
            // values written just before.
            File.WriteAllText(Application.persistentDataPath + "/Gold", "<int>12");
            File.WriteAllText(Application.persistentDataPath + "/UnlockedSkill", "not a save");

            var loaded = Load();
            Assert.Equal(100, loaded.gold);
            Assert.True(loaded.IsSkillUnlocked(0));
            Assert.False(loaded.IsSkillUnlocked(4));
        }

        [Fact]
        public void CanBuyWhenTheGoldReachesThePrice()
        {
            Play.Fresh();
            var save = Load();
            var bigShot = Resources.Load<SkillData>(Skills + "BigShot");
            // The check is inclusive: gold equal to the price buys, and one less does not.
            save.gold = bigShot.price;
            Assert.True(save.CanBuy(bigShot));
            save.gold = bigShot.price - 1;
            Assert.False(save.CanBuy(bigShot));
        }

        [Fact]
        public void IsBoughtLooksInTheUnlocksOfTheRewardsOwnType()
        {
            Play.Fresh();
            var save = Load();
            var skill = Resources.Load<SkillData>(Skills + "TripleBullet");
            var buff = Resources.Load<BuffData>(Buffs + "AddHPBuffData");
            // The two assets share an id, so IsBought must look only at the unlock list of the
            // reward's own kind.
            Assert.Equal(skill.GetID(), buff.GetID());
            save.OnUnlockedBuff(buff.GetID());
            Assert.True(save.IsBought(buff));
            Assert.False(save.IsBought(skill));
            // Deleting and reloading keeps the buff unlock out of the reverse check.
            SaveData.DeleteSaveData();
            save = Load();
            save.OnUnlockedSkill(skill.GetID());
            Assert.True(save.IsBought(skill));
            Assert.False(save.IsBought(buff));
        }

        [Fact]
        public void AnUnknownStarterIdFallsBackToTheFirstStarter()
        {
            Rules.Boot();
            var save = Model.instance.saveData;
            var resources = Model.instance.resourcesData;
            // Known ids resolve to the matching start data; id 99 must return the very first entry
            // of each start list.
            save.selectedStartSkillID = 1;
            save.selectedStartBuffID = 1;
            Assert.Equal((1, 1), (save.GetCurrentSelectedSkill().skillID, save.GetCurrentSelectedBuff().buffID));
            save.selectedStartSkillID = 99;
            save.selectedStartBuffID = 99;
            Assert.Same(resources.startSkillDatas[0], save.GetCurrentSelectedSkill());
            Assert.Same(resources.startBuffDatas[0], save.GetCurrentSelectedBuff());
        }

        [Fact]
        public void BuffDrawsTakeDistinctRewardsOfTheExactTierUpToTheNumberAsked()
        {
            Rules.Boot();
            var resources = Model.instance.resourcesData;
            var tier3 = resources.buffRewardData.Where(b => b.GetTier() == 3).OrderBy(b => b.GetID()).ToList();
            // Seeds Unity's random generator so the draw repeats.
            UnityEngine.Random.InitState(3);
            // Three draws from tier 3 must be distinct tier-3 buffs; asking for two more than the
            // tier holds returns the whole tier once, and asking tier 2 returns nothing.
            var some = resources.GetBuffRewardData(3, 3);
            Assert.Equal(3, some.Distinct().Count());
            Assert.All(some, b => Assert.Contains(b, tier3));
            Assert.Equal(tier3, resources.GetBuffRewardData(3, tier3.Count + 2).OrderBy(b => b.GetID()));
            Assert.Empty(resources.GetBuffRewardData(2, 3));
        }

        [Fact]
        public void SkillDrawsSkipTheSkillsThePlayerOwns()
        {
            Rules.Boot();
            var resources = Model.instance.resourcesData;
            var heal = Resources.Load<SkillData>(Skills + "Heal");
            // With Heal owned, asking for three skills of Heal's tier must return MultiFire alone.
            var drawn = resources.GetSkillRewardData(new List<SkillData> { heal }, heal.tier, 3);
            Assert.Equal(new[] { Resources.Load<SkillData>(Skills + "MultiFire") }, drawn);
        }

        [Fact]
        public void StageTiersCountFromOne()
        {
            // Tier 1 gives the first stage list and MaxTiers the last; one past MaxTiers indexes
            // past the array and throws, so tiers count from one.
            var tiers = Resources.Load<StageTiersData>(ResourcesData.TierDataPath);
            Assert.Equal("SlimeField", tiers.GetRandomStageName(1));
            Assert.Equal("ThroneRoom", tiers.GetRandomStageName(ResourcesData.MaxTiers));
            Assert.Throws<IndexOutOfRangeException>(() => tiers.GetRandomStageName(ResourcesData.MaxTiers + 1));
        }

        /// <summary>
        /// Listeners a, b (which removes itself when called) and c, with a added twice: the first
        /// call runs c, b, a; the second c, a.
        /// </summary>
        static string Order<T>(Action<T> add, Action<T> remove, Action invoke, Func<Action, T> listener)
        {
            // b starts as default so its own lambda can capture it and remove itself when it runs.
            var log = "";
            T a = listener(() => log += "a"), b = default, c = listener(() => log += "c");
            b = listener(() => { log += "b"; remove(b); });
            add(a);
            add(b);
            add(c);
            // Adding a again must leave it in its first place in the call order and still have it
            // run once per call.
            add(a);
            // The first call lets b remove itself mid-call without skipping a, and the second
            // shows b gone.
            invoke();
            invoke();
            return log;
        }

        [Fact]
        public void ChannelsCallNewestFirstOnceEachAndBearARemovalDuringACall()
        {
            var plain = new Communicator();
            var one = new Communicator<int>();
            var two = new Communicator<int, int>();
            // The same script runs on the plain, one-argument and two-argument channels; listener
            // wraps the logging action in each channel's delegate shape.
            Assert.Equal("cbaca", Order<Action>(plain.AddListener, plain.RemoveListener, plain.Invoke, f => f));
            Assert.Equal("cbaca", Order<Action<int>>(one.AddListener, one.RemoveListener, () => one.Invoke(1), f => x => f()));
            Assert.Equal("cbaca", Order<Action<int, int>>(two.AddListener, two.RemoveListener, () => two.Invoke(1, 2), f => (x, y) => f()));
        }
    }
}
