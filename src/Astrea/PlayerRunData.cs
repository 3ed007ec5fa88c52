/*
 * Records timing and turn counts for the current run, grouped by map area and by battle, and owns
 * the run seed. OnResetToStartRunState creates four areas indexed 0 to 3, which CurrentTurnArea
 * and the other accessors index with the map handler's current area index. InitializeTurnsBattle
 * appends a battle entry to that area, and Execute adds frame time to the area and to its latest
 * unfinished battle. IncreaseBattleTurn counts turns on that battle, and EndTurnsBattle stops its
 * timer.
 */
using Astrea.RunModifiers;
using GalreNia.Events;
using GalreNia.Variables;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "PlayerRunData", menuName = "Data/Player Run Data")]
    public class PlayerRunData : ScriptableObject
    {
        [Header("Run Stats")]
        public float RunTotalTime = 0;
        public int TurnCounterTotal = 0;

        [Header("Run Turn Tracker")]
        public TurnsArea[] TurnsAreas = new TurnsArea[0];

        [Header("Assets")]
        [SerializeField] MapHandler mapHandler;

        [Expandable]
        [SerializeField] IntReference runSeedIntReference;
        public IntReference RunSeedIntReference => runSeedIntReference;
        [SerializeField] bool forcedSeed = false;

        [SerializeField] SaveSystem saveSystem;
        [SerializeField] PlayerData playerData;

        [Header("Events")]
        [SerializeField] StringEvent OnUpdateTurnCounter;

        [System.Serializable]
        public class TurnsArea
        {
            public int AreaIndex; // Enables to get the CurrentAreaIndex from the MapHandler
            public float AreaTimer;

            public List<TurnsBattle> TurnsBattles = new List<TurnsBattle>();

            public TurnsArea(int AreaIndex)
            {
                this.AreaIndex = AreaIndex;
            }
            /// <summary>
            /// Sum of BattleTurnCounter over the area's battles, or zero when none were recorded.
            /// </summary>
            public int AreaTurnCounter()
            {
                int counter = 0;
                for (int i = 0; i < TurnsBattles.Count; i++)
                {
                    counter += TurnsBattles[i].BattleTurnCounter;
                }

                return counter;
            }
            /// <summary>
            /// Unscaled delta time keeps these timers counting when Time.timeScale changes.
            /// </summary>
            public void Execute()
            {
                AreaTimer += Time.unscaledDeltaTime;
            }
        }

        [System.Serializable]
        public class TurnsBattle
        {
            public int AreaLevelIndex; // The map Area Level at the battle: 0 common, 1 elite, 2 hard;
            public NodeEnum NodeEnum; // The node that battle happened
            public string BattlePackage; // The battle package readName
            public int BattleTurnCounter;
            public float BattleTimer;
            public bool isBattleEnded = false;

            public TurnsBattle(int AreaLevelIndex, NodeEnum NodeEnum, string BattlePackage)
            {
                this.AreaLevelIndex = AreaLevelIndex;
                this.NodeEnum = NodeEnum;
                this.BattlePackage = BattlePackage;

                BattleTurnCounter = 0;
                BattleTimer = 0f;
                isBattleEnded = false;
            }

            public void Execute()
            {
                BattleTimer += Time.unscaledDeltaTime;
            }
        }

        public TurnsArea CurrentTurnArea => TurnsAreas[mapHandler.CurrentAreaIndex];
        public TurnsBattle CurrentBattle => CurrentTurnArea.TurnsBattles.Last();

        public List<TurnsBattle> CurrentTurnAreaTurnsBattles => CurrentTurnArea.TurnsBattles;
        public int CurrentAreaIndex => mapHandler.CurrentAreaIndex;

        public void OnResetToStartRunState()
        {
            RunTotalTime = 0;
            TurnCounterTotal = 0;

            // The array is fixed at four areas, so mapHandler.CurrentAreaIndex must stay within 0
            // to 3 for the accessors.
            TurnsAreas = new TurnsArea[4];
            for (int i = 0; i < TurnsAreas.Length; i++)
            {
                TurnsAreas[i] = new TurnsArea(i);
            }
        }

        public void GenerateSeed()
        {
            // A forced seed keeps whatever value is already stored in the reference.
            if (!forcedSeed)
                runSeedIntReference.SetValue(RandomUtilities.RandomInt(99999999));
        }
        public int GetSeed()
        {
            return runSeedIntReference.Value;
        }

        /// <summary>
        /// The package name is chosen in priority order: the Astrea second phase flag first, then
        /// the Meissa and corrupted chest event setups, and otherwise the current node's
        /// BattlePackage. For example, a Meissa event records MeissaBattle even if the node names
        /// another package.
        /// </summary>
        public void InitializeTurnsBattle()
        {
            string battlePackageName = "";
            if (playerData.AstreaFirstPhaseDefeatedStartBattleOnAstreaSecondPhase)
            {
                battlePackageName = "AstreaSecondPhase";
            }
            else if (mapHandler.CurrentCustomEventSetup is MeissaBattleCustomEventSetup)
            {
                battlePackageName = "MeissaBattle";
            }
            else if (mapHandler.CurrentCustomEventSetup is CorruptedChestBattleCustomEventSetup)
            {
                battlePackageName = "CorruptedChest";
            }
            else
            {
                battlePackageName = mapHandler.CurrentNodeData.BattlePackage;
            }

            TurnsAreas[mapHandler.CurrentAreaIndex].TurnsBattles.Add(new TurnsBattle(mapHandler.CurrentAreaLevelIndex, mapHandler.CurrentNodeData.NodeEnum, battlePackageName));
        }

        public void EndTurnsBattle()
        {
            CurrentBattle.isBattleEnded = true;
        }

        public void Execute()
        {
            // Nothing is timed while the player is in the death state.
            if (ReferenceSingleton<GameStateManager>.Instance.IsOnDeathState) return;

            RunTotalTime += Time.unscaledDeltaTime;

            if (TurnsAreas.Length == 0) return;

            // The count check stops CurrentBattle from being read on an area with no battles. An
            // ended battle stops gaining time while the area timer keeps running.
            if (TurnsAreas[mapHandler.CurrentAreaIndex].TurnsBattles.Count > 0 && !CurrentBattle.isBattleEnded)
            {
                CurrentBattle.Execute();
            }

            CurrentTurnArea.Execute();
        }

        /// <summary>
        /// Increments the newest battle of the current area, shows the count through the localized
        /// TurnCounter format, and adds one to the run total; InitializeTurnsBattle must have run
        /// for this area first.
        /// </summary>
        public void IncreaseBattleTurn()
        {
            TurnsAreas[mapHandler.CurrentAreaIndex].TurnsBattles.Last().BattleTurnCounter++;

            string turnText = string.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("TurnCounter"), TurnsAreas[mapHandler.CurrentAreaIndex].TurnsBattles.Last().BattleTurnCounter.ToString());
            OnUpdateTurnCounter.Raise(turnText);

            TurnCounterTotal++;
        }
    }
}
