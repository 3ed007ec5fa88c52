using System.Linq;
using Astrea;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Issue 10: the character chosen in the main menu starts a new run with its own dice.
    public class NewRunTests
    {
        [Fact]
        public void PlayStartsANewRunWithTheChosenCharactersDiceInThePool()
        {
            TestGame.Start();
            TestGame.Type("click Yes", "click Skip");
            // A profile past the tutorial, with a second character unlocked.
            Resources.Load<SaveSystem>("Save/SaveSystem").SetPlayedTutorial();
            Resources.Load<PlayerProgressionData>("Player/PlayerProgressionData").UnlockCharacter(Resources.Load<Character>("Characters/Cellarius"));

            TestGame.Type("click Title", "click NewGame", "click Cellarius", "click Play");

            Assert.Equal(GameScenesUtils.BATTLE_SCENE, TestGame.SceneIndex);
            PlayerDiceInventoryData pool = Resources.Load<PlayerDiceInventoryData>("Player/DicePool");
            Assert.Equal(new[] { "EmberDie", "SparkDie" }, pool.InventoryItems.Select(item => item.dice.name));
            Assert.Equal(5, pool.GetDicesAmount());
        }
    }
}
