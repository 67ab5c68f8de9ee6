/*
 * Plays whole runs through Play's helpers and checks how stages and runs end: the reward crystals
 * after a clear, the move to the next tier, the ending after tier ten, death and the way back
 * home, and two test scenes. Each test calls Play.Fresh, which deletes the save and ends any run
 * left over, then Play.Begin with an optional scene and arguments. It waits on game time with
 * Play.Until, which fails on a timeout or on any logged exception.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

namespace ZenroTia.Tests
{
    /// <summary>
    /// Jobs 13 to 15 and 17: stage clear and the next tier, the ending, death, the test scenes.
    /// </summary>
    public class EndTests
    {
        /// <summary>
        /// True when the active scene has exactly this name; used to wait for the Ending and Home
        /// scenes.
        /// </summary>
        static bool In(string scene) => SceneManager.GetActiveScene().name == scene;

        [Fact]
        public void AClearedStageOffersCrystalsOfItsTypeAndTierThenTheNextTier()
        {
            Play.Fresh();
            Play.Begin("GameScene");
            Play.Until(() => Play.Shown("ClickGround1"), 30);
            // Read before the clear, so the crystals it leaves can be compared with its reward
            // points and its tier.
            var stage = Object.FindObjectsOfType<Stage>().Single();
            Play.ClearStage();
            // Six seconds gives the crystals time to appear, the same wait PickReward uses.
            Play.Command("wait 6");

            // Crystals without reward data are skipped, so the count is one offered reward per
            // spawn point.
            var crystals = Object.FindObjectsOfType<RewardCrystal>().Where(c => c.rewardData != null).ToList();
            Assert.Equal(stage.spawnRewardsPoints.Length, crystals.Count);
            Assert.All(crystals, c => Assert.Equal(RewardType.Buff, c.rewardData.GetRewardType()));
            Assert.All(crystals, c => Assert.Equal(stage.rewardTier, c.rewardData.GetTier()));
            // The second crystal is picked, and crystals[2] is read below, so this stage needs at
            // least three points.
            var reward = crystals[1].rewardData;
            Play.Click(crystals[1].selectClicker.gameObject);
            Play.Until(() => Play.Shown("ReportRewardUI"));
            Assert.Equal(reward.GetName(), Play.Text("RewardName"));
            Assert.Equal(reward.GetDescription(), Play.Text("RewardDescription"));
            Assert.Contains(Play.PlayerUnit.buffComponent.buffList, b => b.GetID() == reward.GetID());
            // Unity's overloaded == makes a destroyed object equal null, so both crystals that
            // were not picked must be gone.
            Assert.True(crystals[0] == null && crystals[2] == null);

            Play.Command("click ReportRewardUI");
            Play.Until(() => Play.Text("Message") == "Stage 2");
            var next = Object.FindObjectsOfType<Stage>().Single();
            // Instantiated objects get the (Clone) suffix, so it is added to the names listed for
            // tier index 1, the second tier.
            Assert.Contains(next.name, Model.instance.resourcesData.tiersData.stageTiers[1].stageNames.Select(n => n + "(Clone)"));
        }

        [Fact]
        public void TheTenthTierLeadsToTheEndingAndBackHome()
        {
            Play.Fresh();
            Play.Begin();
            Play.Until(() => Play.Shown("PlayButtonUI"));
            Play.Command("click PlayButtonUI");
            // Ten clears in a row; no reward is picked after the tenth, and the run must reach
            // Ending and then Home by itself.
            for (int tier = 1; tier <= 10; tier++)
            {
                // Until runs inside this pass of the loop, so the lambda always reads the current
                // tier, e.g. waiting for "Stage 3" on the third pass.
                Play.Until(() => Play.Text("Message") == "Stage " + tier, 30);
                Play.Until(() => Play.Shown("ClickGround1") || Play.Shown("ClickGround2"));
                Play.ClearStage();
                if (tier < 10)
                {
                    Play.PickReward();
                }
            }
            Play.Until(() => In("Ending"), 10);
            Play.Until(() => In("Home"), 10);
            Play.Until(() => Play.Shown("SelectButtonUI"));
        }

        [Fact]
        public void DeathShowsGameOverAndGoBackLeadsHomeForANewRun()
        {
            Play.Fresh();
            Play.Begin("GameScene");
            Play.Until(() => Play.Shown("ClickGround1"), 30);
            // At one HP the monsters finish the player off; then GoBack must appear, the click
            // ground must be gone and every living monster inactive.
            Play.PlayerUnit.hpComponent.hp = 1;
            Play.Until(() => Play.Shown("GoBack"), 30);
            Assert.False(Play.Shown("ClickGround1"));
            Assert.All(Play.Monsters(), m => Assert.False(m.gameObject.activeInHierarchy));

            Play.Command("click GoBack");
            Play.Until(() => In("Home"), 5);
            Play.Until(() => Play.Shown("PlayButtonUI"));
            Play.Command("click PlayButtonUI");
            // A new run started from Home begins again at Stage 1.
            Play.Until(() => Play.Text("Message") == "Stage 1", 30);
        }

        [Fact]
        public void TestGameStartsTheChosenStageWithTheExtraBuffsAndSkills()
        {
            Play.Fresh();
            // TestGame takes a number, a stage prefab name and the resource paths of an extra buff
            // and an extra skill.
            Play.Begin("TestGame", "3", "CrabBeach", "ScriptableObjects/BuffRewardDatas/BlockBuffData", "ScriptableObjects/SkillRewardDatas/Heal");
            Play.Until(() => Play.Shown("ClickGround1"), 30);
            Assert.Equal("CrabBeach(Clone)", Object.FindObjectsOfType<Stage>().Single().name);
            var player = Play.PlayerUnit;
            Assert.Contains(player.buffComponent.buffList, b => b is BlockBuffData);
            Assert.Contains(player.skillComponent.skillList, s => s.skillType == SkillType.Heal);
            // #2 names the second pointable of that name, so a second skill button must be shown.
            Assert.True(Play.Shown("SkillButtonUI#2"));
        }

        [Fact]
        public void TheStaminaTestSceneDrainsAndSwitchesItsAnimations()
        {
            Play.Fresh();
            Play.Begin("TestUIStamina");
            var animator = Object.FindObjectsOfType<PlayerStaminaUI>().Single().animator;
            // After 1.1 seconds and again one second later the animator states must differ, being
            // Heal and TakeDamage in either order, and the HP text must change.
            Play.Command("wait 1.1");
            var first = animator.stateName;
            var hp = Play.Text("PlayerHP");
            Play.Command("wait 1");
            Assert.NotEqual(first, animator.stateName);
            Assert.Equal(new[] { "Heal", "TakeDamage" }, new[] { first, animator.stateName }.OrderBy(s => s));
            Assert.NotEqual(hp, Play.Text("PlayerHP"));
        }
    }
}
