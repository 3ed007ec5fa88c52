using Astrea;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // A reachable node of the map moves the player there and opens what the node is.
    public class MapTests
    {
        [Fact]
        public void PressingAReachableNodeMovesThePlayerThereAndOpensItsSetup()
        {
            TestGame.StartRun();
            MapHandler mapHandler = Resources.Load<MapHandler>("Map/MapHandler");

            // Only the first level can be entered at the start of an area.
            TestGame.Type("click Node_1_0");
            Assert.True(mapHandler.IsStartingNewArea);

            TestGame.Type("click Node_0_1");
            Assert.Equal(0, mapHandler.MapPlayerTracker.CurrentAreaLevelIndex);
            Assert.Equal(1, mapHandler.MapPlayerTracker.CurrentNodeIndex);
            Assert.Equal(1, mapHandler.MapHistory.GetVisitedNode(0));
            Assert.Same(Resources.Load<BattleSetup>("BattleSceneSetups/BattleSetup"), mapHandler.CurrentBattleSceneSetup);
        }
    }
}
