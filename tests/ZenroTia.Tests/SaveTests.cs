/*
 * Saves adds an extension that runs SaveData's loading coroutine to its end in a plain loop.
 * SaveTests uses it to store gold, a skill unlock, a start buff and the tutorial flag, and then
 * reads them back through a new SaveData.
 */
using System.Collections;
using Xunit;

namespace ZenroTia.Tests
{
    public static class Saves
    {
        /// <summary>
        /// Runs SaveData's loading routine to its end.
        /// </summary>
        public static SaveData LoadSaveDataNow(this SaveData saveData)
        {
            IEnumerator routine = saveData.LoadSaveData();
            while (routine.MoveNext())
            {
            }
            return saveData;
        }
    }

    public class SaveTests
    {

        [Fact]
        public void GoldUnlocksAndFirstPlaySurviveAFreshLoad()
        {
            // Deleting first makes the load start from the defaults of first play and 100 gold, so
            // spending 40 must leave 60.
            SaveData.DeleteSaveData();
            var saved = new SaveData().LoadSaveDataNow();
            Assert.True(saved.isFirstPlay);
            Assert.Equal(100, saved.gold);
            saved.OnUsedGold(40);
            saved.OnUnlockedSkill(3);
            saved.OnSelectedStartBuff(2);
            saved.OnPlayedTutorial();

            var loaded = new SaveData().LoadSaveDataNow();
            Assert.Equal(60, loaded.gold);
            Assert.True(loaded.IsSkillUnlocked(3));
            Assert.True(loaded.IsSkillUnlocked(0));
            Assert.Equal(2, loaded.selectedStartBuffID);
            Assert.False(loaded.isFirstPlay);
            SaveData.DeleteSaveData();
        }
    }
}
