using Astrea;
using TMPro;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Issue 18: a run lost by ending turns shows its score, XP and level, saves the progression
    // (XP, Cellarius unlocked by Moonie's first run) and Try Again starts a new run.
    public class EndRunTests
    {
        static string Text(string name) => GameObject.Find(name).GetComponent<TMP_Text>().text;

        [Fact]
        public void ALostRunShowsScoreAndXPSavesProgressionAndTriesAgain()
        {
            TestGame.Start();
            RandomUtilities.RNGSingleton = new System.Random(7);
            TestGame.Type("click Yes", "click Skip");
            Resources.Load<SaveSystem>("Save/SaveSystem").SetPlayedTutorial();
            TestGame.Type("click Title", "click NewGame", "click Moonie", "click Play", "click Node_0_0");
            // The run's score so far: ten battles won.
            PlayerScoreXPData score = Resources.Load<PlayerScoreXPData>("Player/PlayerScoreXPData");
            for (int i = 0; i < 10; i++) score.NonAstreaBattleWonAddScoreXPItemData();
            int runXP = score.GetRunScoreXP();

            PlayerData playerData = Resources.Load<PlayerData>("Player/PlayerData");
            for (int turn = 0; turn < 60 && GameObject.Find("PlayerLosePanel(Clone)") == null; turn++) TestGame.Type("click EndTurn");
            TestGame.Type("wait 5", "click Continue", "wait 10");

            Assert.Equal(runXP.ToString(), Text("RunXP"));
            TestGame.Type("click LevelUpButton", "wait 5");
            Assert.Equal("1", Text("Level"));
            TestGame.Type("click UnlockContinue", "wait 3", "click UnlockablesContinue", "wait 3");

            Character moonie = Resources.Load<Character>("Characters/Moonie");
            Assert.Equal(runXP, moonie.CharacterProgression.CharacterXP);
            Assert.True(Resources.Load<Character>("Characters/Cellarius").CharacterProgression.CharacterUnlocked);
            Assert.NotNull(GameObject.Find("TryAgain"));

            TestGame.Type("click TryAgain", "wait 5");
            Assert.Null(GameObject.Find("PlayerLosePanel(Clone)"));
            Assert.Same(moonie, playerData.CurrentCharacter);
            Assert.Equal(3, playerData.CurrentPlayerHearts);
            Assert.NotNull(GameObject.Find("Node_0_0"));
        }
    }
}
