using System.IO;
using System.Linq;
using Astrea;
using Start;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The daily run set up as Orion takes one or two of his starting dice out of the pool
    // and adds two to four dice of the daily run's tiers, his own or any character's.
    public class DailyRunTests
    {
        [Fact]
        public void TheDailyRunSetUpAsOrionChangesThePoolWithinItsRanges()
        {
            TestGame.StartRun(character: "Orion");

            // Seeded, the draws repeat from run to run.
            UnityEngine.Random.InitState(1);
            StringWriter output = new StringWriter();
            Commands.Execute("inspect DailyRunHandler.SetupDailyRun", output);
            Assert.Equal("", output.ToString());

            PlayerDiceInventoryData pool = Resources.Load<PlayerDiceInventoryData>("Player/DicePool");
            int starting = pool.InventoryItems.Where(item => item.dice.DiceTier.name == "Starter").Sum(item => item.amount);
            Assert.InRange(starting, 5, 6);
            Assert.InRange(pool.GetDicesAmount() - starting, 2, 4);
        }
    }
}
