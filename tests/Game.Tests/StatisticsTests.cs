using System.Linq;
using Astrea;
using Start;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // A run's statistics, its entry in the run history and an achievement, shown by the
    // main menu's Statistics screen, from a run that wins its first battle and loses the next one.
    public class StatisticsTests
    {
        static string Text(Component row, string child) => row.transform.Find(child).GetComponent<TMP_Text>().text;

        // The value a panel of the Statistics tab shows for a statistic.
        static string Value(string panelTitle, string statistic)
        {
            StatisticsInfo info = Object.FindObjectsOfType<StatisticsInfo>()
                .Single(row => Text(row, "Name") == statistic && Text(row.GetComponentInParent<PanelStatistics>(), "Title") == panelTitle);
            return Text(info, "Value");
        }

        [Fact]
        public void ARunWonOnceThenLostShowsInTheStatisticsTheRunHistoryAndTheAchievements()
        {
            string dataPath = TestGame.StartRun(7);
            TestGame.Type("click Node_0_0");
            TestGame.WinBattle();
            // Its reward's die, past the sentinel shop, to the next level's battle, lost.
            TestGame.Type("click CollectRewards", "click DiceReward1", "click Node_1_1", "click LeaveShop", "click Node_2_0");
            int poolSize = SceneKit.Asset<PlayerDiceInventoryData>("Player/DicePool").GetDicesAmount();
            for (int turn = 0; turn < 60 && GameObject.Find("PlayerLosePanel(Clone)") == null; turn++) TestGame.Type("click EndTurn");
            TestGame.Type("wait 5", "click Continue", "wait 10", "click LevelUpButton", "wait 5", "click UnlockContinue", "wait 3",
                "click UnlockablesContinue", "wait 3", "click MainMenu", "wait 5");

            // After a restart: the defeat in the character's and the overall statistics.
            TestGame.Start(dataPath);
            TestGame.Type("click Title", "click Statistics");
            Assert.Equal("1", Value("Moonie_N", "TotalDeaths"));
            Assert.Equal("1", Value("OverallStats", "TotalDeaths"));
            Assert.Equal("0", Value("Moonie_N", "TotalVictory"));

            // The first battle won unlocked its achievement.
            TestGame.Type("click AchievementsTab");
            AchievementInstance row = Object.FindObjectsOfType<AchievementInstance>().Single(a => Text(a, "Name") == "PurificationPioneer_N");
            Assert.Null(row.transform.Find("Icon").GetComponent<Image>().sprite);
            Assert.StartsWith("1/", Commands.Find("AchievementsCanvas/Unlocked").GetComponent<TMP_Text>().text);

            // The ended run, with its dice (the reward's die among them).
            TestGame.Type("click RunHistoryTab");
            Assert.Equal("GotCorrupted", Commands.Find("RunStatsCanvas/Run/Result").GetComponent<TMP_Text>().text);
            DiceItem[] dice = Object.FindObjectsOfType<DiceItem>().Where(item => item.name == "RunDiceItem").ToArray();
            Assert.Equal(poolSize, dice.Sum(item => int.Parse(Text(item, "Name").Split('x')[0])));

            // The gamepad's cancel closes the screen.
            TestGame.Type("press UICancel");
            Assert.Null(Commands.Find("StatisticsPanel"));
        }
    }
}
