/*
 * Sends end-of-run gameplay data to Unity Analytics as custom events, each a dictionary of named
 * parameters. RunEndedAnalytics is the entry point: it stores the outcome in the victory field,
 * which every helper reads. It then sends the run and defeat events and, outside the demo,
 * detailed events built from the run, inventory, map and progression assets, then flushes the
 * queue. Parameter names shared with other events come from the AnalyticsManager singleton.
 * AstreaHeartProgressionAnalytics is called separately and sends one-off milestone events based on
 * stored progression.
 */
using System.Collections.Generic;
using UnityEngine;

using GalreNia;

using NaughtyAttributes;

using Unity.Services.Analytics;

namespace Astrea
{
    public class VictoryDefeatAnalytics : MonoBehaviour
    {
        // Predefined Event parameters:
        private const string victoryParameter = "Victory";
        private const string runTimeParameter = "RunTime";
        private const string scoreParameter = "Score";

        /// <summary>
        /// Keys for the per-battle and per-area events; the character, difficulty, area index and
        /// battle package keys come from AnalyticsManager instead.
        /// </summary>
        private const string battleIndexParameter = "BattleIndex";
        private const string battleTypeParameter = "BattleType";
        private const string battleTimeParameter = "BattleTime";
        private const string turnCounterParameter = "TurnCounter";
        private const string astreaHeartReachedParameter = "AstreaHeartReached";

        [Header("Assets")]
        [SerializeField] private GameController gameController;
        [SerializeField] private PlayerData playerData;
        [SerializeField] private PlayerRunData playerRunData;
        [SerializeField] private MapHandler mapHandler;
        /// <summary>
        /// HideIf hides these fields in the inspector when finalVictoryDemo is ticked, but the
        /// helpers that read them run whenever gameController.IsDemo is false, which is a separate
        /// flag.
        /// </summary>
        [SerializeField, HideIf("finalVictoryDemo")] private PlayerDiceInventoryData dicePool;
        [SerializeField, HideIf("finalVictoryDemo")] private TimerStatistics totalPlaytime;
        [SerializeField, HideIf("finalVictoryDemo")] private PlayerCurrentOmens playerCurrentOmens;
        [SerializeField, HideIf("finalVictoryDemo")] private CurrentCompanions currentCompanions;
        [SerializeField, HideIf("finalVictoryDemo")] private PlayerProgressionData playerProgressionData;

        /// <summary>
        /// Within this class, finalVictoryDemo is read only by the HideIf attributes above.
        /// </summary>
        [Header("Final Victory Demo")]
        [SerializeField] private bool finalVictoryDemo;

        // Booleans
        private bool victory;

        // Strings
        private string characterName => playerData.CurrentCharacter.CharacterName;

        // GETTERS AND SETTERS FOR STATIC REFERENCE
        private AnalyticsManager analyticsManagerInstance => ReferenceSingleton<AnalyticsManager>.Instance;

        /// <summary>
        /// isStartingNewRun ends the call before anything is recorded or sent. runScoreXP feeds the
        /// score parameters, and the two level arguments drive the level-up events.
        /// </summary>
        public void RunEndedAnalytics(bool victory, int runScoreXP, int characterBeforeScoreLevel, int characterLevel, bool isStartingNewRun = false)
        {
            if (isStartingNewRun)
                return;

            // Must be set before any helper runs, since they all read the field rather than a
            // parameter.
            this.victory = victory;
            int anomalyLevel = analyticsManagerInstance.GetAnomalyLevel();
            string difficultyLevelString = analyticsManagerInstance.GetDifficultyLevelString();

            PlayerEndedRunAnalytics(runScoreXP, difficultyLevelString);
            // DefeatAnalytics sends nothing after a victory; it runs in the demo as well.
            DefeatAnalytics(runScoreXP, difficultyLevelString);

            if (!gameController.IsDemo)
            {
                // The detailed events run only in full builds and read the dice, omen, companion,
                // timer and progression assets.
                AreaVictoryProgression();
                AnomalyOnlyAnalytics(anomalyLevel);
                DicePickedAnalytics(difficultyLevelString);
                BlessingPickedAnalytics(difficultyLevelString);
                SentinelEndOfTheRunAnalytics(difficultyLevelString);
                MiscRunDataAnalytics(difficultyLevelString);
                AreaEndedTimeAnalytics();
                BattleEndedTimeAnalytics();
                CharacterLevelUpAnalytics(characterBeforeScoreLevel, characterLevel);
            }

            // Flush asks the service to send the queued events now instead of waiting for its next
            // upload.
            AnalyticsService.Instance.Flush();
            Debug.Log("===== End Of The Run Analytics Flushed =====");
        }

        private void PlayerEndedRunAnalytics(int runScoreXP, string difficultyLevelString)
        {
            // Demo builds use a separate event name with a "Demo" suffix and leave out difficulty
            // and score.
            string eventName = "PlayerEndedRun";
            if (gameController.IsDemo)
                eventName += "Demo";
            
            var myEvent = new Dictionary<string, object>()
            {
                { victoryParameter, victory },
                { analyticsManagerInstance.CharacterParameter, characterName },
                { runTimeParameter, playerRunData.RunTotalTime }
            };

            // Difficulty and score are added after construction so the demo dictionary can share
            // the same base parameters.
            if (!gameController.IsDemo)
            {
                myEvent.Add(analyticsManagerInstance.DifficultyLevelParameter, difficultyLevelString);
                myEvent.Add(scoreParameter, runScoreXP);
            }

            AnalyticsService.Instance.CustomData(eventName, myEvent);
        }

        /// <summary>
        /// Sent only on defeat; the battle type is taken from the current map node, where the run
        /// ended.
        /// </summary>
        private void DefeatAnalytics(int runScoreXP, string difficultyLevelString)
        {
            if (!victory)
            {
                string eventName = "PlayerDefeat";
                if (gameController.IsDemo)
                    eventName += "Demo";

                var myEvent = new Dictionary<string, object>()
                {
                    { analyticsManagerInstance.CharacterParameter, characterName },
                    { analyticsManagerInstance.BattlePackageParameter, analyticsManagerInstance.GetBattlePackage() },
                    { battleTypeParameter, mapHandler.CurrentNodeData.NodeEnum.ToString() },
                    { runTimeParameter, playerRunData.RunTotalTime }
                };

                if (!gameController.IsDemo)
                {
                    myEvent.Add(analyticsManagerInstance.DifficultyLevelParameter, difficultyLevelString);
                    myEvent.Add(analyticsManagerInstance.AreaIndexParameter, mapHandler.CurrentAreaIndex);
                    myEvent.Add(scoreParameter, runScoreXP);
                }

                AnalyticsService.Instance.CustomData(eventName, myEvent);
                // Once the defeat event is queued, it also calls
                // AnalyticsManager.BattleEndedAnalytics with false.
                analyticsManagerInstance.BattleEndedAnalytics(false);
            }
        }

        private void AnomalyOnlyAnalytics(int anomalyLevel)
        {
            // This repeats the caller's demo check, so the method sends nothing in the demo even
            // if it is called from elsewhere.
            if (!gameController.IsDemo)
            {
                string eventName = "AnomalyVictoryDefeat";

                var myEvent = new Dictionary<string, object>()
                {
                { analyticsManagerInstance.CharacterParameter, characterName },
                { "Anomaly", anomalyLevel },
                { astreaHeartReachedParameter, AstreaHeartReached() },
                };

                AnalyticsService.Instance.CustomData(eventName, myEvent);
            }
        }

        /// <summary>
        /// True after a victory, or after a defeat when the map was on the heart area at the end of
        /// the run.
        /// </summary>
        private bool AstreaHeartReached()
        {
            if (victory)
                return true;

            if (mapHandler.IsOnAstreasHeart)
                return true;

            return false;
        }

        private void DicePickedAnalytics(string difficultyLevelString)
        {
            string eventName = "DicePicked";
            // Builds one dictionary per inventory entry and sends it amount times, so each copy
            // counts: amount 3 gives three identical events, amount 0 none. The die name is
            // reported with "(Clone)" removed.
            for (int i = 0; i < dicePool.InventoryItems.Count; i++)
            {
                PlayerDice dice = dicePool.InventoryItems[i].dice as PlayerDice;
                // Dice with no character report the literal text "null".
                string dieCharacter = "null";
                if (dice.Character != null)
                    dieCharacter = dice.Character.name;

                var myEvent = new Dictionary<string, object>()
                { 
                    { analyticsManagerInstance.CharacterParameter, characterName },
                    { victoryParameter, victory },
                    { analyticsManagerInstance.DifficultyLevelParameter, difficultyLevelString },
                    { astreaHeartReachedParameter, AstreaHeartReached() },
                    { "DieName", dicePool.InventoryItems[i].dice.DiceName.Replace("(Clone)", "") }, 
                    { "DieTier", dicePool.InventoryItems[i].dice.DiceTier.name },
                    { "DieCharacter",  dieCharacter}
                };

                for (int j = 0; j < dicePool.InventoryItems[i].amount; j++)
                {
                    AnalyticsService.Instance.CustomData(eventName, myEvent);
                }
            }
        }

        private void BlessingPickedAnalytics(string difficultyLevelString)
        {
            string eventName = "BlessingPicked";

            // Sends one event per blessing held at the end of the run, with its ID and tier.
            for (int i = 0; i < playerCurrentOmens.RuntimeOmens.Count; i++)
            {
                var myEvent = new Dictionary<string, object>()
                {
                    { analyticsManagerInstance.CharacterParameter, characterName },
                    { victoryParameter, victory },
                    { analyticsManagerInstance.DifficultyLevelParameter, difficultyLevelString },
                    { astreaHeartReachedParameter, AstreaHeartReached() },
                    { "BlessingName", playerCurrentOmens.RuntimeOmens[i].OmenData.OmenID },
                    { "BlessingTier", playerCurrentOmens.RuntimeOmens[i].OmenData.OmenTier.name }
                };

                AnalyticsService.Instance.CustomData(eventName, myEvent);
            }
        }

        private void SentinelEndOfTheRunAnalytics(string difficultyLevelString)
        {
            string eventName = "SentinelEndOfTheRun";

            // Sends one event per companion held at the end of the run, with its ID and level.
            for (int i = 0; i < currentCompanions.RuntimeCompanions.Count; i++)
            {
                var myEvent = new Dictionary<string, object>()
                {
                    { analyticsManagerInstance.CharacterParameter, characterName },
                    { victoryParameter, victory },
                    { analyticsManagerInstance.DifficultyLevelParameter, difficultyLevelString },
                    { astreaHeartReachedParameter, AstreaHeartReached() },
                    { "SentinelName", currentCompanions.RuntimeCompanions[i].CompanionData.CompanionID },
                    { "SentinelLevel", currentCompanions.RuntimeCompanions[i].CompanionLevel }
                };

                AnalyticsService.Instance.CustomData(eventName, myEvent);
            }
        }

        private void MiscRunDataAnalytics(string difficultyLevelString)
        {
            string eventName = "MiscRunData";

            // StarShardsEarned is derived as spent plus current gold; for example, 120 spent and
            // 30 held give 150.
            var myEvent = new Dictionary<string, object>()
            {
                { analyticsManagerInstance.CharacterParameter, characterName },
                { victoryParameter, victory },
                { analyticsManagerInstance.DifficultyLevelParameter, difficultyLevelString },
                { astreaHeartReachedParameter, AstreaHeartReached() },

                { "DiceFacesForged", playerData.DiceFacesForgedAmount },
                { "DiceDestroyed", playerData.DiceDestroyedAmount },
                { "DiceDuplicated", playerData.DiceDuplicatedAmount },
                { "StarShardsSpent", playerData.StarShardsSpentAmount },
                { "StarShardsEarned", (playerData.StarShardsSpentAmount + playerData.CurrentGold)  },
            };

            AnalyticsService.Instance.CustomData(eventName, myEvent);
        }

        private void AreaEndedTimeAnalytics()
        {
            string eventName = "AreaEndedTime";
            // A victory includes the current area and a defeat stops one before it: with
            // CurrentAreaIndex 2, areas 0 to 1 are reported on defeat and 0 to 2 on victory.
            // TurnsAreas needs an entry for every index up to lastAreaIndex.
            int lastAreaIndex = victory ? playerRunData.CurrentAreaIndex
                                        : playerRunData.CurrentAreaIndex - 1;

            for (int i = 0; i <= lastAreaIndex; i++)
            {
                PlayerRunData.TurnsArea turnsArea = playerRunData.TurnsAreas[i];
                float battleTimer = 0;
                float battleTurnCounter = 0;

                // Each pass overwrites the previous one, so the event carries the last battle's
                // timer and turn count, or 0 when the area had no battles.
                for (int j = 0; j < turnsArea.TurnsBattles.Count; j++)
                {
                    battleTimer = turnsArea.TurnsBattles[j].BattleTimer;
                    battleTurnCounter = turnsArea.TurnsBattles[j].BattleTurnCounter;
                }

                var myEvent = new Dictionary<string, object>()
                {
                    { analyticsManagerInstance.CharacterParameter, characterName },
                    { analyticsManagerInstance.AreaIndexParameter, i },
                    { "TotalBattles", turnsArea.TurnsBattles.Count },
                    { "AreaTime", turnsArea.AreaTimer },
                    { battleTimeParameter, battleTimer },
                    { turnCounterParameter, battleTurnCounter }
                };

                AnalyticsService.Instance.CustomData(eventName, myEvent);
            }
        }

        private void BattleEndedTimeAnalytics()
        {
            string eventName = "BattleEndedTime";

            // Covers every area up to and including the current one, whatever the outcome.
            for (int i = 0; i <= playerRunData.CurrentAreaIndex; i++)
            {
                int lastIndexToGo = playerRunData.TurnsAreas[i].TurnsBattles.Count;
                // On defeat the final battle of the current area is left out, so 4 battles there
                // give indices 0 to 2. An area with no battles gives -1, and the loop does not
                // run.
                if (playerRunData.CurrentAreaIndex == i && !victory)
                    lastIndexToGo--;

                for (int j = 0; j < lastIndexToGo; j++)
                {
                    var turnsArea = playerRunData.TurnsAreas[i];
                    var myEvent = new Dictionary<string, object>()
                    {
                        { analyticsManagerInstance.CharacterParameter, characterName },
                        { analyticsManagerInstance.AreaIndexParameter, i },
                        { battleIndexParameter, j },
                        { analyticsManagerInstance.BattlePackageParameter, turnsArea.TurnsBattles[j].BattlePackage },
                        { battleTypeParameter, turnsArea.TurnsBattles[j].NodeEnum.ToString() },
                        { battleTimeParameter, turnsArea.TurnsBattles[j].BattleTimer },
                        { turnCounterParameter, turnsArea.TurnsBattles[j].BattleTurnCounter }
                    };

                    AnalyticsService.Instance.CustomData(eventName, myEvent);
                }
            }
        }

        /// <summary>
        /// Nothing is sent unless the level rose; otherwise one event goes out per level gained.
        /// From 3 to 5, levels 4 and 5 are sent, both with the same total playtime.
        /// </summary>
        private void CharacterLevelUpAnalytics(int characterBeforeScoreLevel, int characterLevel)
        {
            if (characterBeforeScoreLevel < characterLevel)
            {
                string eventName = "CharacterLevelUp";
                int levelsUp = characterLevel - characterBeforeScoreLevel;

                // Loads the character's stored playtime into totalPlaytime.data before it is read.
                totalPlaytime.LoadStatisticsData(characterName, false);
                float totalPlaytimeValue = totalPlaytime.data.value;

                for (int i = 0; i < levelsUp; i++)
                {
                    var myEvent = new Dictionary<string, object>()
                    {
                        { analyticsManagerInstance.CharacterParameter, characterName },
                        { "CharacterLeveledUpLevel", characterBeforeScoreLevel + 1 + i },
                        { "CharacterLeveledUpTime", totalPlaytimeValue }
                    };

                    AnalyticsService.Instance.CustomData(eventName, myEvent);
                }
            }
        }

        private void AreaVictoryProgression()
        {
            string eventName = "AreaVictoryProgression";
            // i starts at -1, so one extra event comes before area 0: CurrentAreaIndex 2 gives
            // indices -1 to 2 on victory and -1 to 1 on defeat.
            int areaIndex = victory ? playerRunData.CurrentAreaIndex + 1
                                        : playerRunData.CurrentAreaIndex;

            for (int i = -1; i < areaIndex; i++)
            {
                var myEvent = new Dictionary<string, object>()
                {
                    { analyticsManagerInstance.CharacterParameter, characterName },
                    { analyticsManagerInstance.AreaIndexParameter, i }
                };

                AnalyticsService.Instance.CustomData(eventName, myEvent);
            }
        }

        /// <summary>
        /// Runs three independent checks, each sending at most one event per call: the first time
        /// for this character, the first time for any character, and the heart unlock for the
        /// character matching OrionCharacter.
        /// </summary>
        public void AstreaHeartProgressionAnalytics(int characterBeforeScoreLevel)
        {
            // Reads the stored flag as it is now, so the event fires only while the character's
            // progression has not yet recorded reaching the heart.
            if (!playerData.CurrentCharacter.CharacterProgression.AstreaHeartReached)
            {
                string eventName = "FirstTimeReachingAstreaHeartWithCharacter";

                totalPlaytime.LoadStatisticsData(characterName, false);
                float totalPlaytimeValue = totalPlaytime.data.value;

                var myEvent = new Dictionary<string, object>()
                {
                    { analyticsManagerInstance.CharacterParameter, characterName },
                    { "FirstTimeReachingAstreaHeartWithCharacterTime", totalPlaytimeValue },
                    { "CharacterLevel", characterBeforeScoreLevel }
                };

                AnalyticsService.Instance.CustomData(eventName, myEvent);
            }

            if (playerProgressionData.NoCharactersReachedAstreaHeart())
            {
                string eventName = "FirstTimeReachingAstreaHeart";

                // Playtime is loaded again rather than reusing the per-character value, because
                // the key passed here differs.
                totalPlaytime.LoadStatisticsData("", false);
                float totalPlaytimeValue = totalPlaytime.data.value;

                var myEvent = new Dictionary<string, object>()
                {
                    { analyticsManagerInstance.CharacterParameter, characterName },
                    { "FirstTimeReachingAstreaHeartTime", totalPlaytimeValue },
                };

                AnalyticsService.Instance.CustomData(eventName, myEvent);
            }

            // The unlock event also requires UnlockedAstreaLevel to be -1, and it carries only the
            // playtime with no character parameter.
            if (playerData.CurrentCharacter == playerProgressionData.OrionCharacter)
            {
                if (playerData.CurrentCharacter.CharacterProgression.UnlockedAstreaLevel == -1)
                {
                    string eventName = "AstreaHeartUnlocked";

                    totalPlaytime.LoadStatisticsData("", false);
                    float totalPlaytimeValue = totalPlaytime.data.value;

                    var myEvent = new Dictionary<string, object>()
                    {
                        { "AstreaHeartUnlockedTime", totalPlaytimeValue }
                    };

                    AnalyticsService.Instance.CustomData(eventName, myEvent);
                }
            }
        }
    }
}
