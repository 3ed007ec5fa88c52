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
    // Issue 21: a first New Game goes to the tutorial; its dialogue moves on at the player's
    // press and leads into its first scripted battle against the antiquarian.
    public class TutorialTests
    {
        [Fact]
        public void FirstNewGamePlaysTheTutorialDialogueIntoItsFirstBattle()
        {
            TestGame.Start();
            RandomUtilities.RNGSingleton = new System.Random(7);
            TestGame.Type("click Yes", "click Skip", "click Title", "click NewGame", "click Moonie", "click Play");

            Assert.True(Resources.Load<MapHandler>("Map/MapHandler").IsTutorialSetup);
            TMP_Text line = Object.FindObjectOfType<TutorialHandler>().transform.Find("BellKeeper/DialogueBox/Holder/Line").GetComponent<TMP_Text>();
            Assert.Equal("Tutorial_01", line.text);
            TestGame.Type("click DialogueInput");
            Assert.Equal("Tutorial_01b", line.text);

            GameStateManager gameStateManager = ReferenceSingleton<GameStateManager>.Instance;
            for (int i = 0; i < 20 && gameStateManager.CurrentState != gameStateManager.ChooseActionState; i++) TestGame.Type("click DialogueInput", "wait 1");
            Assert.Same(gameStateManager.ChooseActionState, gameStateManager.CurrentState);

            GameObject enemy = Resources.Load<CurrentCorruptedAnimals>("Battle/CurrentCorruptedAnimals").activeCorruptedAnimals.Single();
            Assert.Equal("CorruptedAntiquarian", enemy.name);
            CorruptionStats corruption = enemy.GetComponent<CorruptionStats>();
            float before = corruption.CurrentCorruption;
            DiceInstance die = ReferenceSingleton<PlayerDiceManager>.Instance.GetAllDicesFromHand().First(d => d.ActionFace.BattleAction is PurifyAction);
            int value = die.ActionFace.ModifiedActionValue;
            Commands.Click(die.gameObject);
            EngineHost.RunUntilIdle();
            TestGame.Type("click " + enemy.name + "/Target");

            Assert.Equal(before - value, corruption.CurrentCorruption);
        }
    }
}
