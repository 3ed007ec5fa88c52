using System.IO;
using System.Linq;
using System.Reflection;
using Astrea;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The mod folders under <save folder>/Mods are loaded when the main menu starts; a
    // switched-off mod changes nothing.
    public class ModTests
    {
        // A new save folder holding the test mods, read anew at the next launch.
        static string DataPathWithTestMods()
        {
            string dataPath = TestGame.NewDataPath();
            foreach (string mod in Directory.GetDirectories(Path.Combine(Resources.DataRoot, "..", "tests", "Mods")))
            {
                foreach (string file in Directory.GetFiles(mod, "*", SearchOption.AllDirectories))
                {
                    string target = Path.Combine(dataPath, "Mods", Path.GetFileName(mod), Path.GetRelativePath(mod, file));
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    File.Copy(file, target);
                }
            }
            // A launch reads the mod files anew (a static, kept between tests).
            typeof(ModCanvas).GetField("modFilesLoaded", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            return dataPath;
        }

        [Fact]
        public void MainMenuLoadsTheModThatChangesMoonDieAndSkipsTheDisabledOne()
        {
            string dataPath = DataPathWithTestMods();
            File.WriteAllText(Path.Combine(dataPath, "PlayerPrefs.json"), "{\"DisabledMods\": \"QuietFeather\"}");

            TestGame.Start(dataPath);
            TestGame.Type("click Yes", "click Skip");

            Dice moon = Resources.Load<Dice>("Dice/Player/MoonDie");
            Assert.Equal(new[] { 4, 4, 5, 5, 6, 6 }, moon.GetDiceFaces().Select(face => face.ActionValue));
            Assert.False(Resources.Load<OmenData>("Blessings/SilverFeatherOmenData").MuteForMod);
        }

        // With a mod loaded, winning the first battle unlocks no achievement (without
        // mods it unlocks PurificationPioneer, see StatisticsTests).
        [Fact]
        public void WithAModLoadedTheFirstBattleWonUnlocksNoAchievement()
        {
            TestGame.StartRun(7, DataPathWithTestMods());
            TestGame.Type("click Node_0_0");
            TestGame.WinBattle(5);

            Assert.NotNull(GameObject.Find("BattleVictory"));
            Assert.False(Resources.Load<AchievementData>("Achievements/PurificationPioneerAchievementData").IsUnlocked());
        }
    }
}
