using System.Linq;
using Astrea;
using Astrea.BattleActions;
using Start;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Issue 14: the first battle won, its rewards are collected: the gold comes in, a die picked
    // from the dice reward goes into the pool, and the map comes back.
    public class RewardTests
    {
        [Fact]
        public void ADicePickedFromTheRewardGoesIntoThePoolAndTheMapComesBack()
        {
            TestGame.StartRun(7);
            TestGame.Type("click Node_0_0");

            // Every purifying die of the hand on the first enemy still corrupted, turn after turn.
            GameStateManager gameStateManager = ReferenceSingleton<GameStateManager>.Instance;
            CurrentCorruptedAnimals enemies = Resources.Load<CurrentCorruptedAnimals>("Battle/CurrentCorruptedAnimals");
            for (int turn = 0; turn < 15 && gameStateManager.CurrentState != gameStateManager.EndOfBattleState; turn++)
            {
                foreach (DiceInstance die in ReferenceSingleton<PlayerDiceManager>.Instance.GetAllDicesFromHand().Where(d => d.ActionFace.BattleAction is PurifyAction).ToList())
                {
                    GameObject enemy = enemies.activeCorruptedAnimals.FirstOrDefault(e => e != null && e.activeInHierarchy && e.GetComponent<CorruptionStats>().CurrentCorruption > 0);
                    if (enemy == null || gameStateManager.CurrentState != gameStateManager.ChooseActionState) break;
                    Commands.Click(die.gameObject);
                    EngineHost.RunUntilIdle();
                    TestGame.Type("click " + enemy.name + "/Target");
                }
                if (gameStateManager.CurrentState == gameStateManager.ChooseActionState) TestGame.Type("click EndTurn");
            }
            Assert.Same(gameStateManager.EndOfBattleState, gameStateManager.CurrentState);

            TestGame.Type("click CollectRewards");
            Assert.Equal(25, Resources.Load<PlayerData>("Player/PlayerData").CurrentGold);
            DiceRewardPanel panel = Object.FindObjectOfType<DiceRewardPanel>();
            Dice offered = panel.DiceRewardInstances[0].Dice;
            Assert.NotNull(offered);
            PlayerDiceInventoryData pool = Resources.Load<PlayerDiceInventoryData>("Player/DicePool");
            int before = pool.InventoryItems.Where(i => i.dice == offered).Sum(i => i.amount);

            TestGame.Type("click DiceReward1");

            Assert.Equal(before + 1, pool.InventoryItems.Where(i => i.dice == offered).Sum(i => i.amount));
            Assert.True(panel == null);
            Assert.Same(gameStateManager.MapState, gameStateManager.CurrentState);
        }
    }
}
