using System.Linq;
using Astrea;
using Astrea.BattleActions;
using Start;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Issue 12: in the first battle of a run, a die clicked and then an enemy purifies the enemy by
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
    }
}
