/*
 * Both tests call TestGame.StartRun(7) and click a map node to enter a battle. They then act only
 * through typed EndTurn clicks and check the result through ReferenceSingleton instances, loaded
 * player assets and the hearts label.
 */
using System.Linq;
using Astrea;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The enemies' turn corrupts the player's side, and a full corruption costs the
    // player a heart while the battle goes on.
    public class EnemyTurnTests
    {
        static void StartFirstBattle()
        {
            TestGame.StartRun(7);
            TestGame.Type("click Node_0_0");
        }

        static GameObject Player => ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject;

        [Fact]
        public void EndingTheTurnLetsTheEnemiesCorruptThePlayersSide()
        {
            StartFirstBattle();
            CurrentCompanions sentinels = Resources.Load<CurrentCompanions>("Player/CurrentCompanions");
            // Corruption is summed over the player and every active companion, so the test passes
            // whichever of them the enemies hit.
            float Corruption() => Player.GetComponent<CorruptionStats>().CurrentCorruption + sentinels.ActiveCompanions.Sum(s => s.GetComponent<CorruptionStats>().CurrentCorruption);
            Assert.Equal(0f, Corruption());

            TestGame.Type("click EndTurn");

            Assert.True(Corruption() > 0f);
            GameStateManager gameStateManager = ReferenceSingleton<GameStateManager>.Instance;
            Assert.Same(ReferenceSingleton<TurnManager>.Instance.PlayerTurn, ReferenceSingleton<TurnManager>.Instance.CurrentTurn);
            Assert.Same(gameStateManager.ChooseActionState, gameStateManager.CurrentState);
        }

        [Fact]
        public void AFullCorruptionCostsAHeartAndTheBattleGoesOn()
        {
            StartFirstBattle();
            PlayerData playerData = Resources.Load<PlayerData>("Player/PlayerData");
            Assert.Equal(3, playerData.CurrentPlayerHearts);

            // Ends turns until a heart is lost, capped at 20 clicks, so a battle that never costs
            // a heart fails the assertion below instead of looping forever.
            for (int turn = 0; turn < 20 && playerData.CurrentPlayerHearts == 3; turn++) TestGame.Type("click EndTurn");

            Assert.Equal(2, playerData.CurrentPlayerHearts);
            // Losing the heart must also leave the player's corruption under 7, and the label must
            // show the new count.
            Assert.True(Player.GetComponent<CorruptionStats>().CurrentCorruption < 7f);
            GameStateManager gameStateManager = ReferenceSingleton<GameStateManager>.Instance;
            Assert.NotSame(gameStateManager.DeathState, gameStateManager.CurrentState);
            Assert.Equal("2", GameObject.Find("HeartsLeft").GetComponent<TMPro.TMP_Text>().text);
        }
    }
}
