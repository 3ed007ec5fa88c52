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

            GameStateManager gameStateManager = ReferenceSingleton<GameStateManager>.Instance;
            TestGame.WinBattle();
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
