using System.Linq;
using Astrea;
using Start;
using TMPro;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Issue 19: a run's statistics, its entry in the run history and an achievement, shown by the
    // main menu's Statistics screen.
    public class StatisticsTests
    {
        // Starts a run with Moonie on a new profile past the tutorial; returns its save folder.
        static string StartARun()
        {
            GameInitializer.ResetInitialize();
            string dataPath = TestGame.Start();
            TestGame.Type("click Yes", "click Skip");
            SceneParts.SaveSystem.SetPlayedTutorial();
            TestGame.Type("click Title", "click NewGame", "click Moonie", "click Play");
            Assert.Equal(GameScenesUtils.BATTLE_SCENE, TestGame.SceneIndex);
            return dataPath;
        }

        // Ends the run as a defeat, as the end of a run saves it (run statistics, then the save
        // file), and goes back to the main menu's Statistics screen.
        static void EndTheRunAndOpenStatistics()
        {
            Object.FindObjectOfType<SaveRunStatsComponent>().SaveRunStats(false, 120, false, 0);
            SceneParts.SaveSystem.StoreCachedFile();
            SceneParts.GameController.GoToMainMenu();
            EngineHost.RunUntilIdle();
            TestGame.Type("click Title", "click Statistics");
        }

        static string Text(Component row, string child) => row.transform.Find(child).GetComponent<TMP_Text>().text;

        // The value a panel of the Statistics tab shows for a statistic.
        static string Value(string panelTitle, string statistic)
        {
            StatisticsInfo info = Object.FindObjectsOfType<StatisticsInfo>()
                .Single(row => Text(row, "Name") == statistic && Text(row.GetComponentInParent<PanelStatistics>(), "Title") == panelTitle);
            return Text(info, "Value");
        }

        [Fact]
        public void ADefeatCountsInTheCharactersAndTheOverallStatistics()
        {
            StartARun();
            EndTheRunAndOpenStatistics();

            Assert.Equal("1", Value("Moonie_N", "TotalDeaths"));
            Assert.Equal("1", Value("OverallStats", "TotalDeaths"));
            Assert.Equal("0", Value("Moonie_N", "TotalVictory"));
        }

        [Fact]
        public void TheRunHistoryShowsTheEndedRunWithItsDice()
        {
            StartARun();
            int poolSize = SceneKit.Asset<PlayerDiceInventoryData>("Player/DicePool").GetDicesAmount();
            EndTheRunAndOpenStatistics();
            TestGame.Type("click RunHistoryTab");

            Assert.Equal("GotCorrupted", Commands.Find("RunStatsCanvas/Run/Result").GetComponent<TMP_Text>().text);
            Assert.Equal("120", Commands.Find("Run/Score/ScoreXP").GetComponent<TMP_Text>().text);
            DiceItem[] dice = Object.FindObjectsOfType<DiceItem>().Where(item => item.name == "RunDiceItem").ToArray();
            Assert.NotEmpty(dice);
            Assert.Equal(poolSize, dice.Sum(item => int.Parse(Text(item, "Name").Split('x')[0])));
        }

        [Fact]
        public void AnAchievementMetInARunStaysUnlockedAfterARestart()
        {
            string dataPath = StartARun();
            AchievementData shardSpender = SceneKit.Asset<AchievementData>("Achievements/ShardSpenderAchievementData");
            SceneKit.Asset<PlayerData>("Player/PlayerData").ModifyGold(-shardSpender.AchievementVariableAmount);
            Assert.True(shardSpender.IsUnlocked());
            EndTheRunAndOpenStatistics();

            GameInitializer.ResetInitialize();
            TestGame.Start(dataPath);
            TestGame.Type("click Title", "click Statistics", "click AchievementsTab");

            AchievementInstance row = Object.FindObjectsOfType<AchievementInstance>().Single(a => Text(a, "Name") == "ShardSpender_N");
            Assert.Null(row.transform.Find("Icon").GetComponent<UnityEngine.UI.Image>().sprite);
            Assert.StartsWith("1/", Commands.Find("AchievementsCanvas/Unlocked").GetComponent<TMP_Text>().text);
        }
    }
}
