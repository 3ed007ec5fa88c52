using System;
using System.Linq;
using Astrea;
using Astrea.BattleActions;
using Start;
using TMPro;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    // A run lost by ending turns shows its score, XP and level, saves the progression
    // (XP, Cellarius unlocked by Moonie's first run) and Try Again starts a new run, which opens
    // with a star blessing to choose now that level 1 is reached. A run won
    // through the last area's boss shows Astrea's Gate, the final victory, the score and the credits.
    public class EndRunTests
    {
        static string Text(string name) => GameObject.Find(name).GetComponent<TMP_Text>().text;

        [Fact]
        public void ALostRunShowsScoreAndXPSavesProgressionAndTriesAgain()
        {
            TestGame.StartRun(7);
            TestGame.Type("click Node_0_0");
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

            // Level 1 reached: the new run opens with a star blessing to choose.
            TestGame.Type("click Node_0_0");
            Assert.NotNull(GameObject.Find("BlessingReward1"));
        }

        // A lost run with XP for more than six levels levels up one press at a time to
        // level 6, the cap of the characters' level data, and saves the XP capped there.
        [Fact]
        public void ALostRunLevelsUpToTheCapAndSavesTheCappedXP()
        {
            TestGame.StartRun(7);
            TestGame.Type("click Node_0_0");
            PlayerScoreXPData score = Resources.Load<PlayerScoreXPData>("Player/PlayerScoreXPData");
            for (int i = 0; i < 65; i++) score.NonAstreaBattleWonAddScoreXPItemData();

            for (int turn = 0; turn < 60 && GameObject.Find("PlayerLosePanel(Clone)") == null; turn++) TestGame.Type("click EndTurn");
            TestGame.Type("wait 5", "click Continue", "wait 10");
            for (int level = 1; level <= 6; level++) TestGame.Type("click LevelUpButton", "wait 5");
            Assert.Equal("6", Text("Level"));
            TestGame.Type("click UnlockContinue", "wait 3", "click UnlockablesContinue", "wait 3");

            Character moonie = Resources.Load<Character>("Characters/Moonie");
            Assert.Equal(6, moonie.GetCharacterLevel());
            Assert.Equal(moonie.CharacterProgression.GetXPSumAmount(), moonie.CharacterProgression.CharacterXP);
            Assert.NotNull(GameObject.Find("TryAgain"));
        }

        [Fact]
        public void ARunWonThroughTheLastBossShowsTheGateTheFinalVictoryScoreAndCredits()
        {
            Environment.SetEnvironmentVariable("ASTREA_DEBUG_BUILD", "1");
            try
            {
                string dataPath = TestGame.Start();
                RandomUtilities.RNGSingleton = new System.Random(7);
                TestGame.Type("click Yes", "click Skip", "key LeftControl+LeftShift+F5", "click Title", "click NewGame", "click Moonie", "click Play");
                // The run continued, the debug tools' battle list goes to the last area's boss.
                TestGame.Start(dataPath);
                TestGame.Type("click Title", "click Continue", "key LeftControl+LeftShift+F1", "click AllEnemiesOneHP", "click ChangeBattle");
                BattleCorruptedAnimals boss = Resources.Load<BattleCorruptedAnimals>("BattlePackages/GroundZeroBoss");
                Commands.Click(Object.FindObjectsOfType<BattlePackageDebugPanel>().Single(p => SceneKit.Get(p, "battleCorruptedAnimals") == boss).gameObject);
                TestGame.Type("wait 3");

                TestGame.WinBattle(10);
                Assert.Equal(2, Resources.Load<MapHandler>("Map/MapHandler").CurrentAreaIndex);

                TestGame.Type("click BattleVictory/Continue");
                Assert.NotNull(Object.FindObjectOfType<AstreasGate>());
                TestGame.Type("click AstreasGate(Clone)/Continue");
                Assert.Equal("AstreasHeartReached", Text("FinalVictory"));
                int runXP = Resources.Load<PlayerScoreXPData>("Player/PlayerScoreXPData").GetRunScoreXP();

                TestGame.Type("click FinalVictoryPanel(Clone)/Continue", "click DifficultyContinue", "click UnlockablesContinue", "click UnlockContinue", "click UnlockablesContinue");
                Assert.Equal(runXP.ToString(), Text("RunXP"));
                CharacterProgression moonie = Resources.Load<Character>("Characters/Moonie").CharacterProgression;
                Assert.True(moonie.AstreaHeartReached);
                Assert.Equal(runXP, moonie.CharacterXP);

                TestGame.Type("click MainMenu");
                Assert.NotNull(GameObject.Find("FinalVictoryPanel(Clone)/Credits/CreditsHolder"));
            }
            finally
            {
                Environment.SetEnvironmentVariable("ASTREA_DEBUG_BUILD", null);
            }
        }
    }
}
