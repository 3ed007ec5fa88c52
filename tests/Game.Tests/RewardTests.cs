using System.Linq;
using Astrea;
using Astrea.BattleActions;
using Start;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The first battle won, its rewards are collected: the gold comes in, a die picked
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

        // A blessing picked at the chest, the node's last reward, is in the run saved on
        // the way back to the map, so it is there after a restart and Continue.
        [Fact]
        public void ABlessingPickedAtTheChestIsThereAfterContinue()
        {
            string dataPath = TestGame.StartRun(7);
            TestGame.Type("click Node_0_0");
            TestGame.WinBattle();
            TestGame.Type("click CollectRewards", "click DiceReward1", "click Node_1_0");
            string picked = Object.FindObjectOfType<OmenRewardPanel>().OmenRewardInstances[0].OmenData.name;

            TestGame.Type("click BlessingReward1");
            TestGame.Start(dataPath);
            TestGame.Type("click Title", "click Continue");

            Assert.Contains(Resources.Load<PlayerCurrentOmens>("Player/PlayerCurrentOmens").RuntimeOmens, o => o.OmenData.name == picked);
        }
    }
}
