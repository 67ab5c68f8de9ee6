/*
 * Checks Home from boot to the start of a game: the save and assets loaded at boot, what Home
 * shows on a first play, choosing or buying a starting skill or buff with gold, the walk out to
 * GameScene, and whether gold, choices and the first-play flag last into the next run. ReachHome
 * resets the save and waits for the Play button. The select helpers open a panel, pick an item by
 * its kind and price and read back what the save then holds.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace ZenroTia.Tests
{
    /// <summary>
    /// Jobs 1 to 5 and 16: boot, Home, the starting skill and buff, Play, and the save.
    /// </summary>
    public class HomeTests
    {
        /// <summary>
        /// played is applied between Fresh, which deletes the save, and Begin, which starts with
        /// the save as it is, so the run begins with the tutorial marked as played.
        /// </summary>
        static void ReachHome(bool played)
        {
            Play.Fresh();
            if (played)
            {
                new SaveData().OnPlayedTutorial();
            }
            Play.Begin();
            Play.Until(() => Play.Shown("PlayButtonUI"));
        }

        [Fact]
        public void BootLoadsTheSaveAndEveryAssetThenGoesHome()
        {
            Play.Fresh();
            Play.Begin();
            Play.Until(() => SceneManager.GetActiveScene().name == "Home");
            var resources = Model.instance.resourcesData;
            // Every public field of ResourcesData must be set and no array may be empty; Unity
            // objects go through their overloaded !=, so a missing asset counts as unset, and the
            // field name is the failure message.
            foreach (var field in typeof(ResourcesData).GetFields())
            {
                var value = field.GetValue(resources);
                Assert.True(value is Object asset ? asset != null : value != null, field.Name);
                Assert.False(value is System.Array array && array.Length == 0, field.Name);
            }
            // A new save starts with 100 gold.
            Assert.Equal(100, Model.instance.saveData.gold);
            Assert.NotNull(Model.instance.mainCamera);
            Assert.NotNull(Model.instance.worldLight);
            Assert.NotNull(Model.instance.mainCanvas);
            Assert.NotNull(Model.instance.bgm);
        }

        [Fact]
        public void HomeWalksThePlayerInAndShowsOnlyPlayOnAFirstPlay()
        {
            ReachHome(false);
            Assert.Same(Model.instance.resourcesData.homeSound, Model.instance.bgm.clip);
            Assert.True(Model.instance.bgm.isPlaying);
            // On a first play the Play button is the only object that takes pointer events.
            Assert.Equal(new[] { "PlayButtonUI(Clone)" }, Player.Pointables().Select(g => g.name));
            Assert.Equal("100", Play.Text("Coins"));
            var homePlayer = Object.FindObjectsOfType<Animator>().First(a => a.name.StartsWith("HomePlayer"));
            Assert.Equal(new Vector3(0, 0, 30), homePlayer.transform.position);
        }

        /// <summary>
        /// Picks the starter of that kind with the given price on the select panel.
        /// </summary>
        static void OpenAndPick(int selectButton, RewardType type, int price)
        {
            // Button 1 is the first SelectButtonUI and any other number is the second, by the
            // NAME#k rule of Play.NameOf.
            Play.Command("click SelectButtonUI" + (selectButton == 1 ? "" : "#2"));
            Play.Command("wait 1");
            // First throws if no item of that kind has that price.
            var item = Object.FindObjectsOfType<ItemUIButton>().First(i => i.rewardData.GetRewardType() == type && i.rewardData.GetPrice() == price);
            Play.Click(item.gameObject);
        }

        static int Selected(RewardType type)
        {
            var saveData = Model.instance.saveData;
            // The test expects 0 here after the free item is chosen.
            return type == RewardType.Skill ? saveData.selectedStartSkillID : saveData.selectedStartBuffID;
        }

        static string IconName(RewardType type)
        {
            var saveData = Model.instance.saveData;
            IRewardData data = type == RewardType.Skill ? saveData.GetCurrentSelectedSkill() : saveData.GetCurrentSelectedBuff();
            // The icon is instantiated under the select button, hence the (Clone) suffix.
            return data.GetIcon().name + "(Clone)";
        }

        [Theory]
        [InlineData(1, RewardType.Skill)]
        [InlineData(2, RewardType.Buff)]
        public void AStarterIsChosenOrBoughtWithinTheGold(int selectButton, RewardType type)
        {
            ReachHome(true);
            Play.Until(() => Play.Shown("SelectButtonUI#2"));

            // Buying the 50-gold item takes 100 down to 50, in the save and in the Coins text, and
            // must select it.
            OpenAndPick(selectButton, type, 50);
            Play.Command("click BuyButton");
            Play.Command("wait 1");
            Assert.Equal(50, Model.instance.saveData.gold);
            Assert.Equal("50", Play.Text("Coins"));
            int bought = Selected(type);
            Assert.NotEqual(0, bought);
            var button = Player.Find("SelectButtonUI" + (selectButton == 1 ? "" : "#2")).transform;
            Assert.Contains(Enumerable.Range(0, button.childCount), i => button.GetChild(i).name == IconName(type));

            // The dearest starter of that kind across both lists; with 50 gold left the test
            // expects this buy to be refused.
            OpenAndPick(selectButton, type, Model.instance.resourcesData.startSkillDatas.Concat<IRewardData>(Model.instance.resourcesData.startBuffDatas)
                .Where(d => d.GetRewardType() == type).Max(d => d.GetPrice()));
            Play.Command("click BuyButton");
            // This is read with no wait: the refusal must set the panel's animator to
            // NotEnoughGold at once and leave gold and selection unchanged.
            Assert.Equal("NotEnoughGold", Object.FindObjectsOfType<SelectItemUI>().Single().animator.stateName);
            Assert.Equal(50, Model.instance.saveData.gold);
            Assert.Equal(bought, Selected(type));

            // The first free item of any kind; choosing it with SelectButton must make the
            // selection 0 and count the item as bought.
            var free = Object.FindObjectsOfType<ItemUIButton>().First(i => i.rewardData.GetPrice() == 0);
            Play.Click(free.gameObject);
            Play.Command("click SelectButton");
            Play.Command("wait 1");
            Assert.Equal(0, Selected(type));
            Assert.True(Model.instance.saveData.IsBought(free.rewardData));
        }

        [Fact]
        public void PlayWalksOutWarpsFadesAndLoadsTheGame()
        {
            ReachHome(false);
            Play.Command("click PlayButtonUI");
            // The button must be disabled at once; if Find returns null, the ?? false still lets
            // the check pass.
            Assert.False(Player.Find("PlayButtonUI")?.GetComponent<Click3DUI>().enabled ?? false);
            Play.Until(() => Object.FindObjectsOfType<Transform>().Any(t => t.name == "WarpEffect(Clone)"), 3);
            Play.Until(() => SceneManager.GetActiveScene().name == "GameScene", 5);
            // By the time GameScene is active the Home music has stopped, and exactly one GameMain
            // exists.
            Assert.False(Model.instance.bgm.isPlaying);
            Assert.Single(Object.FindObjectsOfType<GameMain>());
        }

        [Fact]
        public void GoldUnlocksChoicesAndTheFirstPlayFlagAreThereOnTheNextRun()
        {
            // The first run reaches the stage. Begin without Fresh then restarts on the same save,
            // and the appearance of SelectButtonUI#2 shows that the first-play flag was kept.
            ReachHome(false);
            Play.Command("click PlayButtonUI");
            Play.Until(() => Play.Shown("ClickGround1"));

            Play.Begin();
            Play.Until(() => Play.Shown("SelectButtonUI#2"));
            OpenAndPick(1, RewardType.Skill, 50);
            Play.Command("click BuyButton");
            Play.Command("wait 1");

            // A third run must still show 50 coins and have the bought skill selected and
            // unlocked.
            Play.Begin();
            Play.Until(() => Play.Shown("SelectButtonUI#2"));
            Assert.Equal("50", Play.Text("Coins"));
            Assert.NotEqual(0, Model.instance.saveData.selectedStartSkillID);
            Assert.True(Model.instance.saveData.IsSkillUnlocked(Model.instance.saveData.selectedStartSkillID));
        }
    }
}
