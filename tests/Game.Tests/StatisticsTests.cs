using System.Linq;
using Astrea;
using Astrea.BattleActions;
using Start;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // Issue 19: a run's statistics, its entry in the run history and an achievement, shown by the
    // main menu's Statistics screen.
    public class StatisticsTests
    {
        // Starts a run with Moonie on a new profile past the tutorial; returns its save folder.
        static string StartARun(int seed = 1)
        {
            string dataPath = TestGame.StartRun(seed);
            Assert.Equal(GameScenesUtils.BATTLE_SCENE, TestGame.SceneIndex);
            return dataPath;
        }

        // Loses the run's first battle by ending turns, goes through the end of the run (its
        // saving) to the main menu, and opens the Statistics screen.
        static void LoseTheRunAndOpenStatistics()
        {
            TestGame.Type("click Node_0_0");
            for (int turn = 0; turn < 60 && GameObject.Find("PlayerLosePanel(Clone)") == null; turn++) TestGame.Type("click EndTurn");
            TestGame.Type("wait 5", "click Continue", "wait 10", "click LevelUpButton", "wait 5", "click UnlockContinue", "wait 3",
                "click UnlockablesContinue", "wait 3", "click MainMenu", "wait 5");
            Assert.Equal(GameScenesUtils.MAIN_MENU, TestGame.SceneIndex);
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
            LoseTheRunAndOpenStatistics();

            Assert.Equal("1", Value("Moonie_N", "TotalDeaths"));
            Assert.Equal("1", Value("OverallStats", "TotalDeaths"));
            Assert.Equal("0", Value("Moonie_N", "TotalVictory"));
        }

        [Fact]
        public void TheRunHistoryShowsTheEndedRunWithItsDice()
        {
            StartARun();
            int poolSize = SceneKit.Asset<PlayerDiceInventoryData>("Player/DicePool").GetDicesAmount();
            LoseTheRunAndOpenStatistics();
            TestGame.Type("click RunHistoryTab");

            Assert.Equal("GotCorrupted", Commands.Find("RunStatsCanvas/Run/Result").GetComponent<TMP_Text>().text);
            DiceItem[] dice = Object.FindObjectsOfType<DiceItem>().Where(item => item.name == "RunDiceItem").ToArray();
            Assert.NotEmpty(dice);
            Assert.Equal(poolSize, dice.Sum(item => int.Parse(Text(item, "Name").Split('x')[0])));

            // The gamepad's cancel closes the screen.
            TestGame.Type("press UICancel");
            Assert.Null(Commands.Find("StatisticsPanel"));
        }

        [Fact]
        public void TheFirstBattleWonUnlocksAnAchievementThatStaysUnlockedAfterARestart()
        {
            string dataPath = StartARun(7);
            TestGame.Type("click Node_0_0");
            // The first battle, won by playing the hand's purify dice on the enemies.
            TestGame.WinBattle(5);
            Assert.True(SceneKit.Asset<AchievementData>("Achievements/PurificationPioneerAchievementData").IsUnlocked());

            TestGame.Start(dataPath);
            TestGame.Type("click Title", "click Statistics", "click AchievementsTab");

            AchievementInstance row = Object.FindObjectsOfType<AchievementInstance>().Single(a => Text(a, "Name") == "PurificationPioneer_N");
            Assert.Null(row.transform.Find("Icon").GetComponent<Image>().sprite);
            Assert.StartsWith("1/", Commands.Find("AchievementsCanvas/Unlocked").GetComponent<TMP_Text>().text);
        }
    }
}
