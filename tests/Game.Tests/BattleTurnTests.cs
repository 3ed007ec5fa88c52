using System.Linq;
using Astrea;
using Astrea.BattleActions;
using Start;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // In the first battle of a run, a die clicked and then an enemy purifies the enemy by
    // the die's rolled value.
    public class BattleTurnTests
    {
        [Fact]
        public void ADiePlayedOnAnEnemyPurifiesItByTheRolledValue()
        {
            TestGame.StartRun(7);
            TestGame.Type("click Node_0_0");

            GameStateManager gameStateManager = ReferenceSingleton<GameStateManager>.Instance;
            Assert.Same(gameStateManager.ChooseActionState, gameStateManager.CurrentState);
            DiceInstance die = ReferenceSingleton<PlayerDiceManager>.Instance.GetAllDicesFromHand().First(d => d.ActionFace.BattleAction is PurifyAction);
            GameObject enemy = Resources.Load<CurrentCorruptedAnimals>("Battle/CurrentCorruptedAnimals").activeCorruptedAnimals[0];
            CorruptionStats corruption = enemy.GetComponent<CorruptionStats>();
            float before = corruption.CurrentCorruption;
            int value = die.ActionFace.ModifiedActionValue;

            Commands.Click(die.gameObject);
            EngineHost.RunUntilIdle();
            TestGame.Type("click " + enemy.name + "/Target");

            Assert.Equal(before - value, corruption.CurrentCorruption);
            Assert.DoesNotContain(die, ReferenceSingleton<PlayerDiceManager>.Instance.GetAllDicesFromHand());
            Assert.Same(gameStateManager.ChooseActionState, gameStateManager.CurrentState);
        }

        // In the Keyboard or Joystick controls (set in the main menu's settings), Return
        // picks the die under the cursor and Return again casts it on the first enemy, which it
        // purifies by the die's value; the turn can then be ended. The run is started
        // with keys: a first Return takes the input back from the mouse (the click on Back), Return
        // on New Game and on Moonie, RightArrow to the slot beside it and on into the lore panel's
        // Play, Return on Play, then Return on the map's node.
        [Fact]
        public void InKeyboardOrJoystickControlsADieIsPlayedWithKeys()
        {
            TestGame.Start();
            RandomUtilities.RNGSingleton = new System.Random(7);
            TestGame.Type("click Yes", "click Skip");
            SceneParts.SaveSystem.SetPlayedTutorial();
            TestGame.Type("click Title", "click Settings", "click ControlsTab", "click ControlsDropdown", "click Item 1: Settings_ControlsKeyboardOrJoystick",
                "click Apply");
            // The controls applied take over at once.
            Assert.True(ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed);
            TestGame.Type("click Back", "key Return", "key Return", "key Return", "key RightArrow", "key RightArrow", "key Return", "key Return");

            GameStateManager gameStateManager = ReferenceSingleton<GameStateManager>.Instance;
            DiceInstance die = (DiceInstance)ReferenceSingleton<InputManager>.Instance.CurrentZoomableInstance;
            CorruptionStats corruption = Resources.Load<CurrentCorruptedAnimals>("Battle/CurrentCorruptedAnimals").activeCorruptedAnimals[0].GetComponent<CorruptionStats>();
            float before = corruption.CurrentCorruption;
            TestGame.Type("key Return", "key Return");

            Assert.Equal(before - die.ActionFace.ModifiedActionValue, corruption.CurrentCorruption);
            Assert.DoesNotContain(die, ReferenceSingleton<PlayerDiceManager>.Instance.GetAllDicesFromHand());
            Assert.Same(gameStateManager.ChooseActionState, gameStateManager.CurrentState);
            Assert.True(Commands.Find("EndTurn").GetComponent<UnityEngine.UI.Button>().interactable);

            // The battle won with keys (Return on each purifying die and its target, or on
            // End Turn, else the cursor moves right), Return alone collects its rewards (the victory
            // panel's Collect, then the first die offered); on the map that comes back, Return enters a node.
            InputManager inputManager = ReferenceSingleton<InputManager>.Instance;
            for (int i = 0; i < 300 && gameStateManager.CurrentState != gameStateManager.EndOfBattleState; i++)
            {
                bool choosing = gameStateManager.CurrentState == gameStateManager.ChooseActionState;
                ZoomableInstance current = choosing ? inputManager.CurrentZoomableInstance : null;
                TestGame.Type(!choosing || current.name == "EndTurn" || (current as DiceInstance)?.ActionFace.BattleAction is PurifyAction ? "key Return" : "key RightArrow");
            }
            PlayerDiceInventoryData pool = Resources.Load<PlayerDiceInventoryData>("Player/DicePool");
            int dice = pool.GetDicesAmount();
            TestGame.Type("key Return", "key Return");
            Assert.Equal(dice + 1, pool.GetDicesAmount());
            Assert.Same(gameStateManager.MapState, gameStateManager.CurrentState);
            TestGame.Type("key Return");
            Assert.NotSame(gameStateManager.MapState, gameStateManager.CurrentState);
        }
    }
}
