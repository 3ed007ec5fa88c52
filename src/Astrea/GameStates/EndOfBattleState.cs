/*
 * Runs the end of a battle. On a first qualifying entry it locks the end-of-battle queue, records
 * analytics and score XP, unlocks achievements, and then takes one of two routes. For most battles
 * it starts a coroutine that shows the pooled battle victory panel. For the final boss it shows
 * the final victory panel, or for an area-2 boss a no-reward victory panel. On any other entry it
 * hands out the next reward from the map handler's current reward. Once no reward is left,
 * GoToMapCoroutine saves the run, switches the game state manager to the map state and raises the
 * map events, or it goes to the Astrea's gate instead. The init flag and the public flags are
 * run-time state that OnReset and the return to the map clear.
 */
using FMODUnity;
using GalreNia;
using GalreNia.Events;
using GalreNia.Variables;
using NaughtyAttributes;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace Astrea.GameStates
{
    /// <summary>
    /// Created as an asset, so the fields marked NonSerialized below are run-time state that is not
    /// written to the asset; OnReset puts them back to their defaults.
    /// </summary>
    [CreateAssetMenu(fileName = "EndOfBattleState", menuName = "Data/Battle/Game States/End Of Battle State")]
    public class EndOfBattleState : GameState
    {
        [Header("Map Handler")]
        [SerializeField] private MapHandler mapHandler = default;

        [Header("Events")]
        [SerializeField] private VoidEvent OnPlayerVictory = default;
        [SerializeField] private VoidEvent OnStoreAllCorruptedAnimalsPurified = default;
        [SerializeField] private VoidEvent OnEnteredMap = default;
        [SerializeField] private VoidEvent OnChangeToAstreaFirstPhaseScenario = default;
        [SerializeField] private BoolEvent OnFadeVictoryPanel = default;
        [SerializeField] private VoidEvent OnAfterRewardFadeInCanvasAndUpdateEventsPanel = default;

        [Header("Between Battle")]
        [SerializeField] private bool removeStatusDiceBetweenBattle = default;
        [SerializeField] private bool moveAllDiceOnDiscardToBag = default;
        [SerializeField] private PlayerDiceInventoryData diceBag = default;
        [SerializeField] private PlayerDiceInventoryData discard = default;
        /// <summary>
        /// ResetPlayerDiceBag moves these dice back into the bag and then empties this inventory.
        /// </summary>
        [SerializeField] private PlayerDiceInventoryData oncePerBattleDice = default;
        [SerializeField] private SaveSystem saveSystem = default;
        [SerializeField] private ReshuffleDiscardedDicesHandler reshuffleDiscardedDicesHandler = default;
        [SerializeField] private PlayerScoreXPData playerScoreXPData = default;

        [Header("Player Victory Panel")]
        [SerializeField] private GameObject finalVictoryPanelPrefab = default;
        [SerializeField] private GameObject finalVictoryDemoPanelPrefab = default;
        /// <summary>
        /// Only the prefab's name is used, as the key for fetching a pooled instance.
        /// </summary>
        [SerializeField] private GameObject battleVictoryPrefab = default;

        [Header("Current Companions")]
        [SerializeField] private CurrentCompanions currentCompanions = default;

        [Header("Achievements")]
        [SerializeField] private AchievementData purificationPioneerAchievementData = default;
        [SerializeField] private PlayerData playerData = default;

        [Header("Analytics")]
        [SerializeField] private PlayerRunData playerRunData = default;
        [SerializeField] private PlayerDiceHolder playerDiceHolder = default;
        [SerializeField] private PlayerCurrentOmens playerCurrentOmens = default;

        [Header("Difficulty Level")]
        [SerializeField] private DifficultyLevel astreaLevel = default;

        [Header("Demo")]
        [SerializeField] private GameController gameController = default;


        /// <summary>
        /// Set only when the normal victory panel coroutine starts; while it is true, OnStartState
        /// goes to NextReward instead of repeating the victory sequence. GoToMapCoroutine and
        /// OnReset clear it.
        /// </summary>
        [NonSerialized] private bool init;
        [NonSerialized] private BattleVictoryPanel battleVictoryPanel;
        /// <summary>
        /// Replaces GoToMapCoroutine's 0.5 s wait with three end-of-frame waits; that coroutine
        /// clears it again once it has finished.
        /// </summary>
        [NonSerialized] public bool GoToMapCoroutineWithoutDelays;
        /// <summary>
        /// When set, GoToMapCoroutine only raises the events-panel event and clears the flag. It
        /// skips the saves, the map state and the init reset.
        /// </summary>
        [NonSerialized] public bool GoBackToEventsPanelInsteadOfMap;
        /// <summary>
        /// Lets OnStartState run the victory sequence even when the map reports no battle set up.
        /// It also shortens the first delay to 0.4 s and skips the victory panel in favour of
        /// NextReward.
        /// </summary>
        [NonSerialized, ShowNonSerializedField] public bool EventBattleVictory;
        /// <summary>
        /// Holds the reward most recently taken by NextReward; it is exposed read-only through
        /// CurrentReward.
        /// </summary>
        [NonSerialized] private Reward currentReward = default;

        public void OnReset()
        {
            init = false;
            currentReward = null;
            GoToMapCoroutineWithoutDelays = false;
            GoBackToEventsPanelInsteadOfMap = false;
            EventBattleVictory = false;
        }

        public Reward CurrentReward { get => currentReward; }

        /// <summary>
        /// Runs the victory sequence only on an entry where init is false and either a map battle
        /// is set up or EventBattleVictory is set. Every other entry hands out the next reward.
        /// </summary>
        public override void OnStartState()
        {
            base.OnStartState();
            // The delays below use WaitForSeconds, which runs on scaled time, so the time scale is
            // restored before any of them start.
            ReferenceSingleton<GameplayHandler>.Instance.ResetTimeScale();

            if (!init && (mapHandler.IsBattleSetup || EventBattleVictory))
            {
                ReferenceSingleton<GameStateManager>.Instance.EndOfBattleStateQueueLock = true;
                ReferenceSingleton<AnalyticsManager>.Instance.BattleEndedAnalytics(true);

                // Sets which area's boss counts as the final battle. Demo gives 0. Otherwise it is
                // 3 when the current character has Astrea's heart enabled, or 2 when it does not.
                int astreaHeartAreaIndex;
                if (gameController.IsDemo)
                {
                    astreaHeartAreaIndex = 0;
                }
                else
                {
                    if (playerData.CurrentCharacterAstreasHeartEnabled)
                    {
                        astreaHeartAreaIndex = 3;
                    }
                    else
                    {
                        astreaHeartAreaIndex = 2;
                    }

                    // Called on every non-demo victory; the method itself sends data only for an
                    // area-2 boss battle and only with the agreement saved as accepted.
                    AstreaHeartReachedTimeAnalytics();
                }

                if (!gameController.IsDemo)
                {
                    CalculateScoresXP();
                }

                playerData.CurrentCharacter.CharacterAchievement.OnStartEndOfBattleState();

                // Unlocked on a win in the first level of the first area.
                if (mapHandler.CurrentAreaIndex == 0 && mapHandler.CurrentAreaLevelIndex == 0)
                {
                    purificationPioneerAchievementData.Unlock(true);
                }

                // Example: a non-demo character without Astrea's heart wins the area-2 boss
                // battle. That gives the no-reward victory panel plus the star-shard analytics. A
                // demo win against the area-0 boss, or the area-3 boss, goes to the final victory
                // panel instead. Neither path sets init.
                if (mapHandler.CurrentAreaIndex == astreaHeartAreaIndex && mapHandler.BossBattle)
                {
                    if (astreaHeartAreaIndex == 2)
                    {
                        ReferenceSingleton<CoroutineHandler>.Instance.Run(ResetEndOfBattleAndSpawnBattleVictoryPanel(true));
                        ReferenceSingleton<AnalyticsManager>.Instance.StarShardsPerAreaAnalytics(true);
                    }
                    else
                    {
                        RunPlayerFinalVictoryCoroutine(false);
                    }
                }
                else
                {
                    // Set before the coroutine starts, so any re-entry to this state during the
                    // panel's delay already takes the NextReward branch.
                    init = true;
                    ReferenceSingleton<CoroutineHandler>.Instance.Run(ResetEndOfBattleAndSpawnBattleVictoryPanel());
                }
            }
            else
            {
                NextReward();
            }
        }

        /// <summary>
        /// Sends the run time, the character name and the anomaly level when the area-2 boss battle
        /// is won. Nothing is sent unless an agreement key exists and loads as true.
        /// </summary>
        private void AstreaHeartReachedTimeAnalytics()
        {
            if (!saveSystem.HasAgreementSaveKey() || !saveSystem.LoadAgreement())
            {
                return;
            }

            if (mapHandler.CurrentAreaIndex == 2 && mapHandler.BossBattle)
            {
                int currentCharacterCurrentAnomalyLevel = playerData.CurrentCharacterCurrentAnomalyLevel;
                // A level of -1 is reported as 0.
                if (currentCharacterCurrentAnomalyLevel == -1)
                {
                    currentCharacterCurrentAnomalyLevel = 0;
                }

                Dictionary<string, object> customEventPayload = new Dictionary<string, object>()
                        {
                            {"AstreaHeartReachedTime",  playerRunData.RunTotalTime},
                            {"Character", playerData.CurrentCharacter.CharacterName},
                            {"Anomaly", currentCharacterCurrentAnomalyLevel}
                        };
                Unity.Services.Analytics.AnalyticsService.Instance.CustomData("AstreaHeartReached", customEventPayload);
                // Flushed right away instead of waiting for the analytics service's own upload.
                Unity.Services.Analytics.AnalyticsService.Instance.Flush();
                Debug.Log("===== Astrea Heart Reached Time Analytics Flushed =====");
            }
        }

        /// <summary>
        /// Gives the battle-won score XP at most once per call. The node must be a normal, hard,
        /// boss or corrupted-oracle battle, or an event node whose battle the turn manager flags as
        /// an ambush. Off Astrea's heart any such battle counts; on it, only a corrupted-oracle
        /// battle counts.
        /// </summary>
        public void CalculateScoresXP()
        {
            if (mapHandler.CurrentNodeData.NodeEnum == NodeEnum.BATTLENORMAL || mapHandler.CurrentNodeData.NodeEnum == NodeEnum.BATTLEHARD ||
                    mapHandler.CurrentNodeData.NodeEnum == NodeEnum.BATTLEBOSS || mapHandler.CurrentNodeData.NodeEnum == NodeEnum.BATTLECORRUPTEDORACLE ||
                    (mapHandler.CurrentNodeData.NodeEnum == NodeEnum.EVENT && ReferenceSingleton<TurnManager>.Instance.AmbushBattle))
            {
                if (!mapHandler.IsOnAstreasHeart)
                {
                    playerScoreXPData.NonAstreaBattleWonAddScoreXPItemData();
                }
                else if (mapHandler.CorruptedOracleBattle)
                {
                    playerScoreXPData.NonAstreaBattleWonAddScoreXPItemData();
                }
            }
        }

        /// <summary>
        /// With noReward true (the area-2 boss path), it skips the battle and turn end-of-battle
        /// initialisation and stores the companions' dice instead. It then tells the panel there is
        /// no reward.
        /// </summary>
        private IEnumerator ResetEndOfBattleAndSpawnBattleVictoryPanel(bool noReward = false)
        {
            if (!noReward)
            {
                ReferenceSingleton<BattleHandler>.Instance.EndOfBattleInitialize();
                ReferenceSingleton<TurnManager>.Instance.EndOfBattleInitialize();
            }
            else
            {
                currentCompanions.StoreCompanionsDice();
            }
            // The delay is skipped entirely when reward animations are disabled.
            if (!ReferenceSingleton<GameplayHandler>.Instance.DisableRewardsAnimation)
            {
                //if event has sfx to a long time to complete the anim, we need to reduce the  time
                if (EventBattleVictory)
                {
                    yield return new WaitForSeconds(0.4f);
                }
                else
                {
                    yield return new WaitForSeconds(0.8f);
                }
            }
            if (EventBattleVictory)
            {
                // Cleared before NextReward, so the next battle does not inherit the event-victory
                // path.
                EventBattleVictory = false;
                NextReward();
            }
            else if (!mapHandler.CorruptedOracleBattle)
            {
                GameObject battleVictoryGameObject = ReferenceSingleton<PoolHandler>.Instance.GetObject(battleVictoryPrefab.name);
                // Kept so AllRewardsCollectedGoToMapOrToAstreasGate can later send this same panel
                // to the Astrea's gate.
                battleVictoryPanel = battleVictoryGameObject.GetComponent<BattleVictoryPanel>();
                battleVictoryPanel.Initialize(noReward);
                OnPlayerVictory.Raise();
            }
            else
            {
                // Corrupted-oracle battles show no victory panel and go straight to the rewards.
                NextReward();
            }
        }

        /// <summary>
        /// The once-per-battle dice are put back into the bag before the after-battle dice are
        /// removed, so they pass through that removal as well. Status dice are removed and the
        /// discard is reshuffled only when the matching switches are set.
        /// </summary>
        public IEnumerator ResetPlayerDiceBag()
        {
            diceBag.InventoryItems.AddRange(oncePerBattleDice.InventoryItems);
            oncePerBattleDice.InventoryItems.Clear();
            diceBag.RemoveAfterBattleDice();
            discard.RemoveAfterBattleDice();
            if (removeStatusDiceBetweenBattle)
            {
                diceBag.RemoveAllStatusDice();
                discard.RemoveAllStatusDice();
            }
            if (moveAllDiceOnDiscardToBag)
            {
                yield return ReferenceSingleton<CoroutineHandler>.Instance.Run(reshuffleDiscardedDicesHandler.ReshuffleDices());
            }
        }

        public void CollectAllRewardsButtonPressed()
        {
            // Fades the victory panel out before the next reward is handed out.
            OnFadeVictoryPanel.Raise(false);
            NextReward();
        }

        /// <summary>
        /// Hands out one reward per call; it does not loop, so each further reward needs another
        /// call. With a null reward or none left, it leaves for the map or the gate. On Astrea's
        /// heart with the don't-recover-hearts difficulty active, the remaining rewards are skipped
        /// and the map is entered.
        /// </summary>
        public void NextReward()
        {
            Debug.Log("-----------NEXT REWARD------------");
            if (mapHandler.CurrentReward != null)
            {
                if (mapHandler.CurrentReward.IsAnyRewardLeft())
                {
                    if (mapHandler.IsOnAstreasHeart && astreaLevel.IsDontRecoverHeartsDifficultyLevelActive())
                    {
                        ReferenceSingleton<CoroutineHandler>.Instance.Run(GoToMapCoroutine(false));
                    }
                    else
                    {
                        ReferenceSingleton<GameStateManager>.Instance.EndOfBattleStateQueueLock = true;
                        // Takes the current reward, then grants it, then moves the counter on by
                        // one. The lookahead log below runs only while the counter is under
                        // Rewards.Length. For example, with 3 rewards it runs after the first and
                        // second but not once the counter reaches 3.
                        currentReward = mapHandler.CurrentReward.GetCurrentReward();
                        Debug.Log("-----------CURRENT REWARD: " + currentReward);
                        mapHandler.CurrentReward.GetReward();
                        mapHandler.CurrentReward.IncreaseRewardsCounter();
                        Debug.Log("-----------CURRENT REWARD COUNTER: " + mapHandler.CurrentReward.RewardsCounter);
                        if (mapHandler.CurrentReward.RewardsCounter < mapHandler.CurrentReward.Rewards.Length)
                        {
                            Debug.Log("-----------NEXT REWARD: " + mapHandler.CurrentReward.GetCurrentReward());
                        }
                    }
                }
                else
                {
                    AllRewardsCollectedGoToMapOrToAstreasGate();
                }
            }
            else
            {
                AllRewardsCollectedGoToMapOrToAstreasGate();
            }
        }

        private void AllRewardsCollectedGoToMapOrToAstreasGate()
        {
            if (mapHandler.CurrentAreaIndex == 2 && mapHandler.BossBattle)
            {
                // An area-2 boss battle leads on to the Astrea's gate through the victory panel
                // stored by ResetEndOfBattleAndSpawnBattleVictoryPanel.
                battleVictoryPanel.GoToAstreasGate(false);
            }
            else
            {
                ReferenceSingleton<CoroutineHandler>.Instance.Run(GoToMapCoroutine(false));
            }
        }

        /// <summary>
        /// Leaves the battle for the map. It waits, saves the run, sets the map state, waits 0.25 s
        /// and raises the map events. Entering Astrea's heart uses only the three end-of-frame
        /// waits, and afterwards it invokes destroyAstreasGateAction with no null check.
        /// </summary>
        private IEnumerator GoToMapCoroutine(bool enterAstreasHeart, System.Action destroyAstreasGateAction = null)
        {
            if (GoBackToEventsPanelInsteadOfMap)
            {
                OnAfterRewardFadeInCanvasAndUpdateEventsPanel.Raise();
                ReferenceSingleton<GameStateManager>.Instance.EndOfBattleState.GoBackToEventsPanelInsteadOfMap = false;
            }
            else
            {
                if (!enterAstreasHeart && !GoToMapCoroutineWithoutDelays && !ReferenceSingleton<GameplayHandler>.Instance.DisableRewardsAnimation)
                {
                    yield return new WaitForSeconds(0.5f);
                }
                else
                {
                    yield return new WaitForEndOfFrame();
                    yield return new WaitForEndOfFrame();
                    yield return new WaitForEndOfFrame();
                }

                init = false;
                // In the first area the first-chest counter advances 0 to 2 to 4, and each step is
                // saved. Any other value is left as it is.
                if (mapHandler.CurrentAreaIndex == 0)
                {
                    if (playerData.CurrentCharacter.CharacterProgression.FirstChestPicksCounter == 0)
                    {
                        playerData.CurrentCharacter.CharacterProgression.FirstChestPicksCounter = 2;
                        saveSystem.SaveCurrentCharacterFirstChestPicksCounter();
                    }
                    else if (playerData.CurrentCharacter.CharacterProgression.FirstChestPicksCounter == 2)
                    {
                        playerData.CurrentCharacter.CharacterProgression.FirstChestPicksCounter = 4;
                        saveSystem.SaveCurrentCharacterFirstChestPicksCounter();
                    }
                }

                if (playerData.HiddenAnomalyLevelFirstBossDefeatedStartBattleOnSecondBoss)
                {
                    playerData.HiddenAnomalyLevelFirstBossDefeatedStartBattleOnSecondBoss = false;
                    saveSystem.SaveHiddenAnomalyLevelFirstBossDefeatedStartBattleOnSecondBoss(false);
                }

                saveSystem.SaveDiceInventoryCompanionOmenPlayerRun();
                saveSystem.SaveOnBattle(false);

                ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.MapState, false, false);
                yield return new WaitForSeconds(0.25f);
                OnStoreAllCorruptedAnimalsPurified.Raise();
                OnEnteredMap.Raise();
                if (enterAstreasHeart)
                {
                    destroyAstreasGateAction();
                }
                // Example: with 5 map levels on Astrea's heart, the scenario change fires at level
                // index 3. It does not fire when the heart is being entered.
                if (!enterAstreasHeart && mapHandler.IsOnAstreasHeart && mapHandler.CurrentAreaLevelIndex == mapHandler.Map.MapLevels.Count - 2)
                {
                    OnChangeToAstreaFirstPhaseScenario.Raise();
                }
                GoToMapCoroutineWithoutDelays = false;
            }
        }

        public void EnterAstreasHeart(System.Action destroyAstreasGateAction)
        {
            ReferenceSingleton<CoroutineHandler>.Instance.Run(GoToMapCoroutine(true, destroyAstreasGateAction));
        }

        public void RunPlayerFinalVictoryCoroutine(bool astreasGate)
        {
            // With astreasGate true, the final panel appears without raising OnPlayerVictory.
            ReferenceSingleton<CoroutineHandler>.Instance.Run(PlayerFinalVictoryCoroutine(astreasGate));
        }

        private IEnumerator PlayerFinalVictoryCoroutine(bool astreasGate)
        {
            if (gameController.IsDemo)
            {
                // Only the demo waits 1.5 s before its panel appears.
                yield return new WaitForSeconds(1.5f);
            }
            if (gameController.IsDemo)
            {
                Instantiate(finalVictoryDemoPanelPrefab);
            }
            else
            {
                // Outside the demo the companions' dice are stored before the final panel is
                // created.
                currentCompanions.StoreCompanionsDice();
                Instantiate(finalVictoryPanelPrefab).GetComponent<PlayerLoseVictoryPanel>().Initialize(true);
            }
            if (!astreasGate)
            {
                OnPlayerVictory.Raise();
            }
        }
    }
}
