using System.Collections;
using Xunit;

namespace ZenroTia.Tests
{
    public class SaveTests
    {
        static SaveData Load()
        {
            var saveData = new SaveData();
            IEnumerator routine = saveData.LoadSaveData();
            while (routine.MoveNext())
            {
            }
            return saveData;
        }

        [Fact]
        public void GoldUnlocksAndFirstPlaySurviveAFreshLoad()
        {
            SaveData.DeleteSaveData();
            var saved = Load();
            Assert.True(saved.isFirstPlay);
            Assert.Equal(100, saved.gold);
            saved.OnUsedGold(40);
            saved.OnUnlockedSkill(3);
            saved.OnSelectedStartBuff(2);
            saved.OnPlayedTutorial();

            var loaded = Load();
            Assert.Equal(60, loaded.gold);
            Assert.True(loaded.IsSkillUnlocked(3));
            Assert.True(loaded.IsSkillUnlocked(0));
            Assert.Equal(2, loaded.selectedStartBuffID);
            Assert.False(loaded.isFirstPlay);
            SaveData.DeleteSaveData();
        }
    }
}
