/*
 * Each test starts a run, changes its state and saves it through SaveSystem. It then calls
 * TestGame.Start with the same data path and clicks Title and Continue. The checks compare the
 * loaded assets with values and snapshots taken before the restart.
 */
using System.Linq;
using Astrea;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // A run saved in a battle and continued after a restart is the same run, in that battle.
    public class SaveContinueTests
    {
        [Fact]
        public void ContinueAfterARestartResumesTheSavedRunInItsBattle()
        {
            string dataPath = TestGame.StartRun(character: "Orion");
            TestGame.Type("click Node_0_1");
            PlayerData playerData = Resources.Load<PlayerData>("Player/PlayerData");
            // Gold and hearts are set to recognisable values so that seeing them after Continue
            // shows they were saved.
            playerData.CurrentGold = 37;
            playerData.CurrentPlayerHearts = 2;
            // Orion starts with no blessing: the run is handed one of his, as a reward would.
            Resources.Load<PlayerCurrentOmens>("Player/PlayerCurrentOmens").RuntimeOmens.Add(new RuntimeOmenData(Resources.Load<OmenData>("Blessings/StarMapOmenData"), 0));
            Resources.Load<SaveSystem>("Save/SaveSystem").SaveDiceInventoryCompanionOmenPlayerRun();
            // The map and dice pool are captured as strings, so they can be compared by value
            // after the restart.
            string map = MapNames();
            string pool = PoolNames();

            TestGame.Start(dataPath);
            TestGame.Type("click Title", "click Continue");

            Assert.Equal(GameScenesUtils.BATTLE_SCENE, TestGame.SceneIndex);
            MapHandler mapHandler = Resources.Load<MapHandler>("Map/MapHandler");
            Assert.Equal(map, MapNames());
            Assert.Equal(0, mapHandler.MapPlayerTracker.CurrentAreaLevelIndex);
            Assert.Equal(1, mapHandler.MapPlayerTracker.CurrentNodeIndex);
            Assert.Same(Resources.Load<BattleSetup>("BattleSceneSetups/BattleSetup"), mapHandler.CurrentBattleSceneSetup);
            Assert.Equal(pool, PoolNames());
            // Loaded again so the values are read from what the restarted game holds, not from the
            // reference taken before it.
            playerData = Resources.Load<PlayerData>("Player/PlayerData");
            Assert.Equal(37, playerData.CurrentGold);
            Assert.Equal(2, playerData.CurrentPlayerHearts);
            Assert.Equal("StarMapOmenData", Resources.Load<PlayerCurrentOmens>("Player/PlayerCurrentOmens").RuntimeOmens.Single().OmenData.name);
        }

        // A sentinel bought in a shop (Beacon, of the shops' common tier) is still there after Continue.
        [Fact]
        public void ABoughtSentinelIsKeptByContinue()
        {
            string dataPath = TestGame.StartRun();
            Resources.Load<CurrentCompanions>("Player/CurrentCompanions").AddCompanion(new RuntimeCompanion(Resources.Load<CompanionData>("Companions/Beacon"), 1));
            Resources.Load<SaveSystem>("Save/SaveSystem").SaveDiceInventoryCompanionOmenPlayerRun();

            TestGame.Start(dataPath);
            TestGame.Type("click Title", "click Continue");

            Assert.Contains(Resources.Load<CurrentCompanions>("Player/CurrentCompanions").RuntimeCompanions, c => c.CompanionData.name == "Beacon");
        }

        /// <summary>
        /// Joins each node's type, battle package, event and reward across all levels, so any
        /// change to the map changes the string.
        /// </summary>
        static string MapNames() => string.Join(",", Resources.Load<MapHandler>("Map/MapHandler").Map.MapLevels.SelectMany(l => l.NodeDatas).Select(n => n.NodeEnum + n.BattlePackage + n.Event + n.Reward));

        /// <summary>
        /// Gives one name-by-count entry per inventory item; for example, a die named D6 held twice
        /// gives "D6x2".
        /// </summary>
        static string PoolNames() => string.Join(",", Resources.Load<PlayerDiceInventoryData>("Player/DicePool").InventoryItems.Select(i => i.dice.name + "x" + i.amount));
    }
}
