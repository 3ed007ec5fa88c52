/*
 * Records the outcome of one finished run. It updates a set of per-character statistics assets,
 * appends a RunData entry describing the run to runStatsData, and then asks the save system to
 * persist run stats. SaveRunStats is the single entry point; its three private builders turn the
 * live path, blessing and sentinel objects into name-based records for that entry. A win and a
 * loss update different counters, and a win further splits into an Astrea-purified or an
 * Astrea-heart-reached branch. Counters shared by every run are updated afterward, and most
 * statistics are keyed by the current character's name.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    public class SaveRunStatsComponent : MonoBehaviour
    {
        /// <summary>
        /// Persists the run log after the RunData entry has been appended.
        /// </summary>
        [Header("System")]
        [SerializeField] private SaveSystem         saveSystem;

        /// <summary>
        /// Live run objects read at save time. Three of these fields share names with locals in
        /// SaveRunStats and are reached there through this.
        /// </summary>
        [Header("Run Stats Refs")]
        [SerializeField] private RunStatsData       runStatsData;
        [SerializeField] private MapHistory         path;
        [SerializeField] private PlayerCurrentOmens blessings;
        [SerializeField] private CurrentCompanions  sentinels;
        [SerializeField] private PlayerRunData      playerRunData;
        [SerializeField] private PlayerData         playerData;
        [SerializeField] private PlayerDiceInventoryData dicePool;
        [SerializeField] private PlayerScoreXPData          playerScoreXPData;

        /// <summary>
        /// Each statistic asset saves its own value through its own methods; this component only
        /// decides which ones to update for a given result.
        /// </summary>
        [Header("Statistics")]
        [SerializeField] private GalreNia.TimerStatistics                  totalPlaytime;
        [SerializeField] private GalreNia.TimerStatistics                  totalTimeVictoryAstreaHeartReached;
        [SerializeField] private GalreNia.TimerStatistics                  totalTimeVictoryAstreaPurified;
        [SerializeField] private GalreNia.VictoryTimeAverageStatistics     victoryTimeAverageAstreaHeartReached;
        [SerializeField] private GalreNia.VictoryTimeAverageStatistics     victoryTimeAverageAstreaPurified;
        [SerializeField] private GalreNia.CountStatistics                  totalDeaths;
        [SerializeField] private GalreNia.CountStatistics                  totalVictory;
        [SerializeField] private GalreNia.CountStatistics                  totalAstreaHeartReachedVictory;
        [SerializeField] private GalreNia.CountStatistics                  totalAstreaPurifiedVictory;
        [SerializeField] private GalreNia.TimerStatistics                  fastestAstreaHeartReachedVictory;
        [SerializeField] private GalreNia.TimerStatistics                  fastestAstreaPurifiedVictory;
        [SerializeField] private GalreNia.CountStatistics                  highestScoreAstreaHeartReachedVictory;
        [SerializeField] private GalreNia.CountStatistics                  highestScoreAstreaPurifiedVictory;
        [SerializeField] private GalreNia.CountStatistics                  currentWinStreak;
        [SerializeField] private GalreNia.CountStatistics                  highestWinStreak;
        [SerializeField] private GalreNia.AnomalyAndAstreaWinStreakCountStatistics currentAnomalyAndAstreaWinStreak;
        [SerializeField] private GalreNia.AnomalyAndAstreaWinStreakCountStatistics highestAnomalyAndAstreaWinStreak;
        [SerializeField] private GalreNia.CountStatistics                  totalDicePool;
        [SerializeField] private GalreNia.VictoryDicePoolSizeAverageStatistics    victoryDicePoolSizeAverageStatistics;
        [SerializeField] private GalreNia.DiceTierCountStatistics          safeDiceTierPicked;
        [SerializeField] private GalreNia.DiceTierCountStatistics          balancedDiceTierPicked;
        [SerializeField] private GalreNia.DiceTierCountStatistics          riskyDiceTierPicked;
        [SerializeField] private GalreNia.CountStatistics                  highestPurification;
        [SerializeField] private GalreNia.CountStatistics                  diceFacesForged;
        [SerializeField] private GalreNia.CountStatistics                  diceDestroyed;
        [SerializeField] private GalreNia.CountStatistics                  diceDuplicated;
        [SerializeField] private GalreNia.CountStatistics                  virtuesUsed;
        [SerializeField] private GalreNia.CountStatistics                  sentinelLevelSummed;
        [SerializeField] private GalreNia.CountStatistics                  heartsSacrificedOnShrine;
        [SerializeField] private GalreNia.CountStatistics                  starBlessingPicked;
        [SerializeField] private GalreNia.CountStatistics                  blackHoleBlessingPicked;

        /// <summary>
        /// victory picks the win or loss branch, and astreaVictory is read only on a win to choose
        /// between the purified and heart-reached statistics. runScoreXP feeds the high-score
        /// statistics and the RunData entry. currentAstreaLevel feeds the anomaly streak checks and
        /// the entry.
        /// </summary>
        public void SaveRunStats(bool victory, int runScoreXP, bool astreaVictory, int currentAstreaLevel)
        {
            // These snapshots are taken before any statistic changes, and the locals shadow the
            // serialized fields of the same names.
            List<string> path = BuildPath(this.path.VisitedArea);
            List<string> blessings = BuildBlessings(this.blessings.GetOmenDataList());
            RuntimeCompanionSaveList sentinels = BuildSentinels(this.sentinels.RuntimeCompanions);
            DiceInventorySave diceInventorySave = saveSystem.GetDiceInventorySave();
            var character = playerData.CurrentCharacter.CharacterName;

            // Set to "Victory" or "Defeat" and stored as the result text in the RunData entry.
            string playcharacterResult = "";

            if (victory)
            {
                playcharacterResult = "Victory";

                totalVictory.AddAndSave(character, 1, false);
                // currentWinStreak is incremented before the two highestWinStreak calls, so each
                // of them compares against the value GetCurrentValue returns after this step.
                currentWinStreak.AddAndSave(character, 1, false);
                // Called twice, once with the "" key and once with the character key, each against
                // currentWinStreak's value for that same key.
                highestWinStreak.AddAndSaveIfNewValueIsEqualValue("", 1, currentWinStreak.GetCurrentValue(""));
                highestWinStreak.AddAndSaveIfNewValueIsEqualValue(character, 1, currentWinStreak.GetCurrentValue(character));

                // The current anomaly-and-Astrea streak is updated first, so the two
                // highest-streak checks below read its new value for the character and for the ""
                // key.
                currentAnomalyAndAstreaWinStreak.VictoryCheckCurrentAnomalyAndAstreaWinStreak(character, playerData, currentAstreaLevel);
                highestAnomalyAndAstreaWinStreak.VictoryCheckHighestAnomalyAndAstreaWinStreak(character, playerData, currentAnomalyAndAstreaWinStreak.GetCurrentWinStreak(character), currentAstreaLevel);
                highestAnomalyAndAstreaWinStreak.VictoryCheckHighestAnomalyAndAstreaWinStreak("", playerData, currentAnomalyAndAstreaWinStreak.GetCurrentWinStreak(""), currentAstreaLevel);

                // Adds this winning run's final dice count before the per-character dice-pool
                // average is set.
                totalDicePool.AddAndSave(character, dicePool.GetDicesAmount(), false);
                victoryDicePoolSizeAverageStatistics.SetVictoryDicePoolSizeAverage(character);

                // Both branches update the same five kinds of statistic for their own ending: the
                // win count, the fastest time (kept only if lower), the best score (kept only if
                // higher) and the summed time. The average time is set last, after this run's
                // count and time have been added.
                if (astreaVictory)
                {
                    totalAstreaPurifiedVictory.AddAndSave(character, 1, false);
                    fastestAstreaPurifiedVictory.SetLowerValueAndSave(character, playerRunData.RunTotalTime);
                    highestScoreAstreaPurifiedVictory.SetHighestValueAndSave(character, runScoreXP);
                    totalTimeVictoryAstreaPurified.AddAndSave(character, playerRunData.RunTotalTime);
                    victoryTimeAverageAstreaPurified.SetVictoryAverageTime(character);
                }
                else
                {
                    totalAstreaHeartReachedVictory.AddAndSave(character, 1, false);
                    fastestAstreaHeartReachedVictory.SetLowerValueAndSave(character, playerRunData.RunTotalTime);
                    highestScoreAstreaHeartReachedVictory.SetHighestValueAndSave(character, runScoreXP);
                    totalTimeVictoryAstreaHeartReached.AddAndSave(character, playerRunData.RunTotalTime);
                    victoryTimeAverageAstreaHeartReached.SetVictoryAverageTime(character);
                }
            }
            else
            {
                // A loss adds a death, sets the character's current win streak back to 0 and
                // clears the anomaly-and-Astrea streak; the highest-streak records are not
                // touched.
                playcharacterResult = "Defeat";

                totalDeaths.AddAndSave(character, 1, false);
                currentWinStreak.SetValueAndSave(character, 0);
                currentAnomalyAndAstreaWinStreak.DefeatClearCurrentWinStreak(character);
            }

            // Everything from here runs for both wins and losses.
            totalPlaytime.AddAndSave(character, playerRunData.RunTotalTime);
            // Kept only if the run's highest purification beats the stored value.
            highestPurification.SetHighestValueAndSave(character, playerData.HighestPurification);
            // The three tier statistics are called with only the character name; no tier value or
            // count is passed from here.
            safeDiceTierPicked.AddAndSaveDiceTier(character);
            balancedDiceTierPicked.AddAndSaveDiceTier(character);
            riskyDiceTierPicked.AddAndSaveDiceTier(character);
            starBlessingPicked.AddAndSave(character, this.blessings.GetStarBlessingsAmount(), false);
            blackHoleBlessingPicked.AddAndSave(character, this.blessings.GetBlackHoleBlessingsAmount(), false);

            diceFacesForged.AddAndSave(character, playerData.DiceFacesForgedAmount, false);
            diceDestroyed.AddAndSave(character, playerData.DiceDestroyedAmount, false);
            diceDuplicated.AddAndSave(character, playerData.DiceDuplicatedAmount, false);
            virtuesUsed.AddAndSave(character, playerData.VirtuesUsedAmount, false);
            // Levels are stored starting at 0, so each sentinel adds its level plus one. For
            // example, sentinels at levels 0 and 2 add 1 + 3 = 4, and with no sentinels 0 is
            // added.
            int sentinelLevelAmount = 0;
            for (int i = 0; i < this.sentinels.RuntimeCompanions.Count; i++)
            {
                sentinelLevelAmount += this.sentinels.RuntimeCompanions[i].CompanionLevel + 1;
            }
            sentinelLevelSummed.AddAndSave(character, sentinelLevelAmount, false);// add 1 more on each sentinel level. cause the first sentinel level is 0
            heartsSacrificedOnShrine.AddAndSave(character, playerScoreXPData.HeartsSacrificedCounter, false);

            // The constructor takes, in order: total time, character, result text, the literal
            // "Normal", the three snapshots, the dice inventory save, score, current anomaly level
            // and Astrea level.
            runStatsData.datas.Add(new RunStatsData.RunData(playerRunData.RunTotalTime,
                                                            character, playcharacterResult,
                                                            "Normal", path, blessings, sentinels, diceInventorySave, 
                                                            runScoreXP, playerData.CurrentCharacterCurrentAnomalyLevel, currentAstreaLevel));

            saveSystem.SaveRunStats();
        }

        /// <summary>
        /// Copies each companion into a save record holding its data asset's name, its level, its
        /// corruption, and one name-and-amount record per starting effect it gained. Records keep
        /// the input order, and an empty list yields an empty save list.
        /// </summary>
        private RuntimeCompanionSaveList BuildSentinels(List<RuntimeCompanion> runtimeCompanions)
        {
            RuntimeCompanionSaveList runtimeCompanionSaveList = new RuntimeCompanionSaveList();
            for (int i = 0; i < runtimeCompanions.Count; i++)
            {
                RuntimeCompanionSave runtimeCompanionSave = new RuntimeCompanionSave();
                RuntimeCompanion runtimeCompanion = runtimeCompanions[i];

                runtimeCompanionSave.CompanionDataName = runtimeCompanion.CompanionData.name;
                runtimeCompanionSave.CompanionLevel = runtimeCompanion.CompanionLevel;
                runtimeCompanionSave.CurrentCorruption = runtimeCompanion.CurrentCorruption;

                for(int j=0; j< runtimeCompanion.StartingEffectsAdded.Count; j++)
                {
                    StartingEffectSave startingEffectSave = new StartingEffectSave();
                    startingEffectSave.EffectName = runtimeCompanion.StartingEffectsAdded[j].Effect.name;
                    startingEffectSave.EffectAmount = runtimeCompanion.StartingEffectsAdded[j].EffectAmount;
                    
                    runtimeCompanionSave.StartingEffectSaves.Add(startingEffectSave);
                }

                runtimeCompanionSaveList.RuntimeCompanions.Add(runtimeCompanionSave);
            }

            return runtimeCompanionSaveList;
        }

        /// <summary>
        /// Keeps only each omen asset's name, in the order GetOmenDataList returned them.
        /// </summary>
        private List<string> BuildBlessings(List<OmenData> runtimeBlessings)
        {
            List<string> blessings = new List<string>();

            foreach (OmenData blessing in runtimeBlessings)
            {
                blessings.Add(blessing.name);
            }

            return blessings;
        }

        /// <summary>
        /// Flattens visited nodes across all areas in visit order: area A with nodes n1 and n2,
        /// then area B with n3, gives [n1, n2, n3]. Only each node's infoNode string is kept.
        /// </summary>
        private List<string> BuildPath(List<AreaData> visitedArea)
        {
            List<string> path = new List<string>();

            foreach (AreaData area in visitedArea)
            {
                foreach(NodeHistoryData node in area.visitedNodes)
                {
                    path.Add(node.infoNode);
                }
            }

            return path;
        }
    }
}
