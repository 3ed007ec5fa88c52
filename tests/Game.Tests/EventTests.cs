using System.Linq;
using Astrea;
using Astrea.BattleActions;
using Start;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // An event node shows the event's choices; a disabled one does nothing, a taken one
    // applies its rewards and the map comes back. The corrupted chest's battle ends in its reward.
    public class EventTests
    {
        [Fact]
        public void TakingAnEventsChoiceAppliesItsRewardsAndGoesBackToTheMap()
        {
            TestGame.Start();
            TestGame.Type("click Yes", "click Skip");
            SceneParts.SaveSystem.SavePlayedTutorial(true);
            TestGame.Type("click Title", "click NewGame", "click Moonie", "click Play");
            PlayerData playerData = SceneKit.Asset<PlayerData>("Player/PlayerData");
            Assert.Equal(playerData.CurrentPlayerMaxHearts, playerData.CurrentPlayerHearts);
            int gold = playerData.CurrentGold;

            // The first node of the map opens the Wandering Spirit, picked as the events debug list
            // picks one.
            MapHandler mapHandler = SceneKit.Asset<MapHandler>("Map/MapHandler");
            mapHandler.SetEventDebug(SceneKit.Asset<CustomEventSetup>("MapEvents/WanderingSpiritButtonCustomEventSetup"));
            TestGame.Type("click Node_0_0");
            EventsPanel panel = Object.FindObjectOfType<EventsPanel>();
            Assert.Equal(3, System.Array.FindAll(panel.EventButtons, b => b.gameObject.activeSelf).Length);

            // Resting needs a heart missing: at full hearts the choice is off and does nothing.
            TestGame.Type("click WanderingSpirit_Rest");
            Assert.True(panel.EventButtons[1].IsInteractable);

            TestGame.Type("click WanderingSpirit_Gift", "wait 3");
            Assert.Equal(gold + 30, playerData.CurrentGold);
            Assert.Equal(GameStateManager.Instance.MapState, GameStateManager.Instance.CurrentState);
            Assert.False(panel.gameObject.activeSelf);
        }

        // The corrupted chest: opening it starts a battle against its corrupted animal; won, the
        // chest opens and its reward (a blessing) is handed out, then the map comes back.
        [Fact]
        public void TheCorruptedChestsBattleWonGivesTheChestsReward()
        {
            TestGame.Start();
            TestGame.Type("click Yes", "click Skip");
            SceneParts.SaveSystem.SavePlayedTutorial(true);
            TestGame.Type("click Title", "click NewGame", "click Moonie", "click Play");
            SceneKit.Asset<MapHandler>("Map/MapHandler").SetEventDebug(SceneKit.Asset<CustomEventSetup>("MapEvents/CorruptedChestBattleCustomEventSetup"));
            TestGame.Type("click Node_0_0", "click OpenChest");

            // Every purifying die of the hand on the chest's animal, turn after turn.
            GameStateManager gameStateManager = GameStateManager.Instance;
            CorruptionStats chest = SceneKit.Asset<CurrentCorruptedAnimals>("Battle/CurrentCorruptedAnimals").activeCorruptedAnimals.Single().GetComponent<CorruptionStats>();
            Assert.Equal("CorruptedChest", chest.name);
            TestGame.WinBattle();

            PlayerCurrentOmens blessings = SceneKit.Asset<PlayerCurrentOmens>("Player/PlayerCurrentOmens");
            int before = blessings.RuntimeOmens.Count;
            TestGame.Type("click BlessingReward1");
            Assert.Equal(before + 1, blessings.RuntimeOmens.Count);
            Assert.Same(gameStateManager.MapState, gameStateManager.CurrentState);
            Assert.True(Object.FindObjectOfType<CorruptedChestBattleHandler>() == null);
        }

        // Reef Ruins: opening a vessel shows what lies inside and a take choice; taking it costs a
        // heart and gives its star shards, then the panel comes back with the leave choice.
        [Fact]
        public void ReefRuinsVesselCostsAHeartForItsStarShards()
        {
            TestGame.StartRun();
            PlayerData playerData = SceneKit.Asset<PlayerData>("Player/PlayerData");
            int hearts = playerData.CurrentPlayerHearts, gold = playerData.CurrentGold;
            SceneKit.Asset<MapHandler>("Map/MapHandler").SetEventDebug(SceneKit.Asset<CustomEventSetup>("MapEvents/ReefRuinsButtonCustomEventSetup"));
            TestGame.Type("click Node_0_0", "click ReefRuins_Vessel2");
            EventsPanel panel = Object.FindObjectOfType<EventsPanel>();
            Assert.Equal(hearts, playerData.CurrentPlayerHearts);

            TestGame.Type("click ReefRuins_Take", "wait 3");
            Assert.Equal(hearts - 1, playerData.CurrentPlayerHearts);
            Assert.Equal(gold + 60, playerData.CurrentGold);
            Assert.Equal("Leave", panel.EventButtons.Single(b => b.gameObject.activeSelf).GetComponentInChildren<TMPro.TextMeshProUGUI>().text);

            TestGame.Type("click Leave", "wait 3");
            Assert.Same(GameStateManager.Instance.MapState, GameStateManager.Instance.CurrentState);
        }

        // Tinkering Lab: its starting effect goes to the sentinel picked in the sentinels' preview
        // panel (the second here), then the events panel comes back with the leave choice.
        [Fact]
        public void TinkeringLabAddsItsStartingEffectToTheSentinelPicked()
        {
            TestGame.StartRun();
            SceneKit.Asset<MapHandler>("Map/MapHandler").SetEventDebug(SceneKit.Asset<CustomEventSetup>("MapEvents/TinkeringLabButtonCustomEventSetup"));
            TestGame.Type("click Node_0_0", "click TinkeringLab_StartingEffect", "click SentinelPreview2", "wait 3");
            CurrentCompanions sentinels = SceneKit.Asset<CurrentCompanions>("Player/CurrentCompanions");
            Assert.Empty(sentinels.RuntimeCompanions[0].StartingEffectsAdded);
            Assert.Equal("ThornEffect", sentinels.RuntimeCompanions[1].StartingEffectsAdded.Single().Effect.name);
            EventsPanel panel = Object.FindObjectOfType<EventsPanel>();
            Assert.Equal("Leave", panel.EventButtons.Single(b => b.gameObject.activeSelf).GetComponentInChildren<TMPro.TextMeshProUGUI>().text);
        }

        // Tinkering Lab's max upgrade: with both sentinels below max level the one picked gets it;
        // at the next visit the other, the only one left below, gets it with no chooser.
        [Fact]
        public void TinkeringLabMaxUpgradesTheOnlySentinelBelowMaxLevelWithoutAsking()
        {
            TestGame.StartRun();
            SceneKit.Asset<MapHandler>("Map/MapHandler").SetEventDebug(SceneKit.Asset<CustomEventSetup>("MapEvents/TinkeringLabButtonCustomEventSetup"));
            TestGame.Type("click Node_0_0", "click TinkeringLab_MaxUpgrade", "click SentinelPreview1", "wait 3", "click Leave", "wait 3");
            CurrentCompanions sentinels = SceneKit.Asset<CurrentCompanions>("Player/CurrentCompanions");
            Assert.Equal(new[] { 4, 0 }, sentinels.RuntimeCompanions.Select(s => s.CompanionLevel));

            TestGame.Type("click Node_1_0", "click TinkeringLab_MaxUpgrade", "wait 3");
            Assert.Null(Commands.Find("SentinelPreview1"));
            Assert.Equal(new[] { 4, 4 }, sentinels.RuntimeCompanions.Select(s => s.CompanionLevel));
        }
    }
}
