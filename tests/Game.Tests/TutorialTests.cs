using System.Linq;
using Astrea;
using Astrea.BattleActions;
using Astrea.GameStates;
using Start;
using TMPro;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // A first New Game goes to the tutorial; its dialogue moves on at the player's
    // press, through its two scripted battles (the dice preview lesson in the first) to the run's
    // map; the tutorial played is saved, so a second New Game goes straight to the map.
    public class TutorialTests
    {
        [Fact]
        public void FirstNewGamePlaysTheTutorialToTheRunsMapAndASecondNewGameSkipsIt()
        {
            string dataPath = TestGame.Start();
            RandomUtilities.RNGSingleton = new System.Random(7);
            TestGame.Type("click Yes", "click Skip", "click Title", "click NewGame", "click Moonie", "click Play");

            MapHandler mapHandler = Resources.Load<MapHandler>("Map/MapHandler");
            Assert.True(mapHandler.IsTutorialSetup);
            TMP_Text line = Object.FindObjectOfType<TutorialHandler>().transform.Find("BellKeeper/DialogueBox/Holder/Line").GetComponent<TMP_Text>();
            Assert.Equal("Tutorial_01", line.text);
            TestGame.Type("click DialogueInput");
            Assert.Equal("Tutorial_01b", line.text);

            // The player moves the lines on, plays the purify dice on the antiquarian and ends
            // the turn, and opens a die's preview (right click) and closes it when asked to.
            GameStateManager gameStateManager = ReferenceSingleton<GameStateManager>.Instance;
            CurrentCorruptedAnimals enemies = Resources.Load<CurrentCorruptedAnimals>("Battle/CurrentCorruptedAnimals");
            bool previewOpened = false;
            // (The run's start loads the battle scene again, with a new GameStateManager.)
            for (int i = 0; i < 60 && gameStateManager != null; i++)
            {
                if (gameStateManager.CurrentState == gameStateManager.ChooseActionStateInspectOnly && !previewOpened)
                {
                    previewOpened = true;
                    Commands.RightClick(ReferenceSingleton<PlayerDiceManager>.Instance.GetAllDicesFromHand().First().gameObject);
                    TestGame.Type("wait 0.1");
                    Assert.NotNull(Commands.Find("DicePreview"));
                    TestGame.Type("click DicePreview", "wait 1");
                }
                else if (gameStateManager.CurrentState == gameStateManager.ChooseActionState && Commands.Find("EndTurn") != null)
                {
                    TestGame.PlayPurifyDice();
                    if (enemies.activeCorruptedAnimals.Count > 0) TestGame.Type("click EndTurn", "wait 1");
                }
                else TestGame.Type("click DialogueInput", "wait 1");
            }
            gameStateManager = ReferenceSingleton<GameStateManager>.Instance;

            // The antiquarian purified in the second battle unlocks its achievement.
            Assert.True(previewOpened);
            Assert.True(Resources.Load<AchievementData>("Achievements/MeissasSaviorAchievementData").IsUnlocked());
            Assert.Same(gameStateManager.MapState, gameStateManager.CurrentState);
            Assert.True(Resources.Load<SaveSystem>("Save/SaveSystem").PlayerAlreadyPlayedTutorial());

            // A second launch: New Game goes straight to the run's map.
            TestGame.Start(dataPath);
            TestGame.Type("click Title", "click NewGame", "click Moonie", "click Play");
            gameStateManager = ReferenceSingleton<GameStateManager>.Instance;
            Assert.Null(Object.FindObjectOfType<TutorialHandler>());
            Assert.Same(gameStateManager.MapState, gameStateManager.CurrentState);
        }

        // A new Sothis run's first battle waits on the soul heat highlight and its tooltip; closing
        // the tooltip starts the battle with Sothis's dice in hand.
        [Fact]
        public void SothisFirstBattleShowsItsTooltipThenPlaysOn()
        {
            TestGame.StartRun(character: "Sothis");
            TestGame.Type("click Node_0_0");

            GameStateManager gameStateManager = ReferenceSingleton<GameStateManager>.Instance;
            Assert.Same(gameStateManager.NoInteractionState, gameStateManager.CurrentState);
            Assert.Equal("SothisTutorial_D", Commands.Find("SothisTutorialTooltip/Text").GetComponent<TMP_Text>().text);

            TestGame.Type("click CloseTooltip");
            Assert.Null(Object.FindObjectOfType<SothisTutorialHandler>());
            Assert.Same(gameStateManager.ChooseActionState, gameStateManager.CurrentState);
            var hand = ReferenceSingleton<PlayerDiceManager>.Instance.GetAllDicesFromHand();
            Assert.NotEmpty(hand);
            Assert.All(hand, die => Assert.Contains(die.Dice.DiceName, new[] { "Sun", "Sand" }));
        }
    }
}
