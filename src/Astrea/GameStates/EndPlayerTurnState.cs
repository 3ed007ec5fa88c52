/*
 * Ends the player's turn as a list of coroutine steps. The first entry builds the list: omen
 * actions and the hand discard always come first, then either the per-unit end-of-turn effects or
 * one battle-end step. Each later entry pops the first step into the actions queue state and
 * switches to that state. When the list is empty, BeforeEnemiesTurnCoroutine starts the next turn,
 * plays the Astrea phase change or hidden-anomaly boss transition, or discards the hand and asks
 * for the end-of-battle state. Flags set from outside steer which steps are queued, and OnReset
 * clears them.
 */
using FMODUnity;
using GalreNia;
using GalreNia.Events;
using GalreNia.Variables;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace Astrea.GameStates
{
    [CreateAssetMenu(fileName = "EndPlayerTurnState", menuName = "Data/Battle/Game States/End Player Turn State")]
    public class EndPlayerTurnState : GameState
    {
        [Header("Assets")]
        [SerializeField] private PlayerDiceHolder playerDiceHolder = default;
        [SerializeField] private GameObjectReference playerGameObjectReference = default;
        [SerializeField] private CurrentCompanions currentCompanions = default;
        [SerializeField] private MapHandler mapHandler = default;
        [SerializeField] private StartBattleStartEndTurnOmensHandler startBattleStartEndTurnOmensHandler = default;
        [SerializeField] private VoidEvent OnPlayerBattleVictory = default;
        [SerializeField] private AstreaFirstPhaseToSecondPhaseHandler astreaFirstPhaseToSecondPhaseHandler = default;

        [Header("Events")]
        [SerializeField] private ListDiceInstanceEvent OnDiscardUsedDicesWithoutExhaustEndOfTurn = default;
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals = default;

        [Header("SFX")]
        [SerializeField] private EventReference endTurnButtonSFX = default;
        [SerializeField] private EventReference discardDiceEndTurnSFX = default;

        [Header("Anomaly Level")]
        [SerializeField] private DifficultyLevel anomalyLevel = default;

        [Header("Hidden Anomaly Level")]
        [SerializeField] private GameObject hiddenAnomalyLevelTransitionBetweenBossesPrefab = default;
        [SerializeField] private PlayerData playerData = default;

        [Header("Sea Requiem")]
        [SerializeField] private BattleActions.SeaRequiemAction seaRequiemAction = default;

        [Header("Debug")]
        [SerializeField] private bool verbose = default;

        /// <summary>
        /// Steps are run front to back. The omen step can insert at index 0 so that its own
        /// activation runs next.
        /// </summary>
        [NonSerialized] private List<IEnumerator> endTurnActivations = new List<IEnumerator>();
        /// <summary>
        /// Cleared by OnCorruptionSourcePurged. While it is false, no per-unit end-turn steps are
        /// queued, and a corruption-source battle goes to the end of battle instead of the next
        /// turn.
        /// </summary>
        [NonSerialized] private bool nextTurn = true;
        /// <summary>
        /// True from the start of EndPlayerTurn until BeforeEnemiesTurnCoroutine begins; it tells
        /// the first entry apart from later ones.
        /// </summary>
        [NonSerialized] private bool init;
        [NonSerialized] private bool astreaFirstPhaseDefeated;
        /// <summary>
        /// Re-evaluated on every read. While it is true, the turn-end sounds and omen actions are
        /// skipped and the whole hand is discarded unconditionally.
        /// </summary>
        private bool endOfBattle => !currentCorruptedAnimals.IsAnyEnemyActive() || astreaFirstPhaseDefeated;
        /// <summary>
        /// Blocks one end-of-turn discard; DiscardAllDiceFromHand clears it whenever it ends up not
        /// discarding during an ongoing battle.
        /// </summary>
        [NonSerialized] private bool calmTriggered;
        [NonSerialized] private bool hiddenAnomalyLevelFirstBossDefeated;

        public void SetCalmTriggered()
        {
            calmTriggered = true;
        }

        public void OnReset()
        {
            endTurnActivations.Clear();
            nextTurn = true;
            init = false;
            astreaFirstPhaseDefeated = false;
            calmTriggered = false;
            hiddenAnomalyLevelFirstBossDefeated = false;
        }

        /// <summary>
        /// Marks the hidden-anomaly first boss as beaten only when all four hold: it is off
        /// Astrea's heart, it is a corruption-source battle, a second-boss package name is set, and
        /// the run is not already flagged to start on the second boss.
        /// </summary>
        public void OnCorruptionSourcePurged()
        {
            nextTurn = false;
            if (!mapHandler.IsOnAstreasHeart && mapHandler.CorruptionSourceBattle && playerData.HiddenAnomalyLevelSecondBossPackageName != ""
                && !playerData.HiddenAnomalyLevelFirstBossDefeatedStartBattleOnSecondBoss)
            {
                hiddenAnomalyLevelFirstBossDefeated = true;
            }
        }

        public void AstreaFirstPhaseDefeated()
        {
            astreaFirstPhaseDefeated = true;
        }

        /// <summary>
        /// First entry builds the steps, any later entry runs the next step, and an empty list
        /// moves on to the enemies' turn.
        /// </summary>
        public override void OnStartState()
        {
            base.OnStartState();
            if (!init)
            {
                ReferenceSingleton<CoroutineHandler>.Instance.Run(EndPlayerTurn());
            }
            else if (endTurnActivations.Count > 0)
            {
                ActivateNextEndTurnActivation();
            }
            else
            {
                DebugExtensions.DebugLogIfVerbose("No more activations", verbose);
                ReferenceSingleton<CoroutineHandler>.Instance.Run(BeforeEnemiesTurnCoroutine());
            }
        }

        private void ActivateNextEndTurnActivation()
        {
            GameStateManager gameStateManager = ReferenceSingleton<GameStateManager>.Instance;
            DebugExtensions.DebugLogIfVerbose("Activating Next End Turn Activation", verbose);
            DebugExtensions.DebugLogIfVerbose("EndTurnActivations: " + endTurnActivations.Count, verbose);
            // PopFirst removes the step from the list, so each step is queued exactly once.
            gameStateManager.ActionsQueueState.EnqueueAction(endTurnActivations.PopFirst());
            gameStateManager.SetState(gameStateManager.ActionsQueueState, false, false);
        }

        private IEnumerator EndPlayerTurn()
        {
            ReferenceSingleton<GameplayHandler>.Instance.SetTimeScaleSpeedBasedOnBattleSpeed();

            Debug.Log("============================== END PLAYER TURN ==================================");
            endTurnActivations.Clear();
            // init is set before the frame wait, so an OnStartState arriving in between does not
            // start a second build.
            init = true;
            yield return new WaitForEndOfFrame();

            endTurnActivations.Add(ActivateEndOfTurnOmenActionsAndDiscardDiceActivation());

            // This branch is tested first, so the Astrea-phase and hidden-boss steps are queued
            // only when nextTurn is false or no enemy remains. Example: with enemies alive,
            // nextTurn true and the targets-receive-corruption difficulty off Astrea's heart, four
            // steps are queued in total.
            if (nextTurn && currentCorruptedAnimals.activeCorruptedAnimals.Count > 0)
            {
                endTurnActivations.Add(PlayerAndCompanionsEndTurnActivation());
                if (!mapHandler.IsOnAstreasHeart && anomalyLevel.IsTargetsReceivesCorruptionDifficultyLevelActive())
                {
                    endTurnActivations.Add(ActivateEndOfTurnAnomalyLevelTargetsReceiveCorruption());
                }
                endTurnActivations.Add(OnEndTurnDecreaseEffectsActivation());
            }
            else if (astreaFirstPhaseDefeated)
            {
                endTurnActivations.Add(AstreaFirstPhaseDefeatedActivation());
            }
            else if (hiddenAnomalyLevelFirstBossDefeated)
            {
                endTurnActivations.Add(HiddenAnomalyLevelFirstBossDefeated());
            }
            else if (currentCorruptedAnimals.activeCorruptedAnimals.Count == 0)
            {
                endTurnActivations.Add(BattleWonActivation());
            }

            // Starts the first step right away instead of waiting for the next state entry.
            ActivateNextEndTurnActivation();
        }

        /// <summary>
        /// With dice in hand and end-of-turn omens pending in an ongoing battle, the omen
        /// activation goes to the front and discards the hand afterwards through the callback.
        /// Otherwise the hand is discarded now, with a 0.1 s wait only if something was discarded.
        /// With an empty hand, only the omen activation is inserted.
        /// </summary>
        private IEnumerator ActivateEndOfTurnOmenActionsAndDiscardDiceActivation()
        {
            if (!endOfBattle)
            {
                ReferenceSingleton<SFXHandler>.Instance.PlaySFX(endTurnButtonSFX);
            }

            if (playerDiceHolder.handDices.Count > 0)
            {
                if (startBattleStartEndTurnOmensHandler.EndOfTurnOmenCheckActivateActions.Count > 0 && !endOfBattle)
                {
                    endTurnActivations.Insert(0, startBattleStartEndTurnOmensHandler.ActivateEndOfTurnOmenActions(new System.Action(() => { DiscardAllDiceFromHand(); })));
                }
                else if (DiscardAllDiceFromHand())
                {
                    yield return new WaitForSeconds(0.1f);
                }
            }
            else if (startBattleStartEndTurnOmensHandler.EndOfTurnOmenCheckActivateActions.Count > 0 && !endOfBattle)
            {
                endTurnActivations.Insert(0, startBattleStartEndTurnOmensHandler.ActivateEndOfTurnOmenActions());
            }
        }

        private IEnumerator ActivateEndOfTurnAnomalyLevelTargetsReceiveCorruption()
        {
            yield return new WaitForSeconds(0.3f);
            anomalyLevel.ActivateTargetsReceivesCorruptionDifficultyLevel();
        }

        /// <summary>
        /// Works on a copy of the hand, so filtering out DisableDiscard dice leaves the hand itself
        /// untouched. It returns true only when dice were actually discarded. Example: 5 dice in
        /// hand with 2 DisableDiscard leaves 3 to discard. Since 5 &gt; 3, the 2 kept dice are
        /// repositioned.
        /// </summary>
        private bool DiscardAllDiceFromHand()
        {
            List<DiceInstance> diceToDiscard = playerDiceHolder.handDices.Duplicate();
            if (!endOfBattle)
            {
                // Nothing is discarded while the keep-dice run modifier, the perpetual clock omen
                // or a calm trigger is active.
                if (!ReferenceSingleton<Astrea.RunModifiers.RunModifiersManager>.Instance.DontDiscardDiceAtTheEndOfTurnRunModifierActive 
                    && !startBattleStartEndTurnOmensHandler.IsPerpetualClockOmenActiveActivateAction() && !calmTriggered)
                {
                    diceToDiscard.RemoveAll(diceInstance => diceInstance.DisableDiscard);

                    if (diceToDiscard.Count > 0)
                    {
                        bool updateDiceHandPosition = playerDiceHolder.handDices.Count > diceToDiscard.Count;

                        CheckSeaRequiemAction(diceToDiscard);
                        DiscardAllDiceFromHand(diceToDiscard);
                        if (updateDiceHandPosition) ReferenceSingleton<PlayerDiceManager>.Instance.UpdateDiceInHandPosition();
                        return true;
                    }
                }
                // Reached when no discard happened, including a hand made up only of
                // DisableDiscard dice, so the calm blocks a single turn.
                calmTriggered = false;
            }
            else
            {
                // Once the battle is over, the whole hand is discarded, DisableDiscard dice
                // included.
                DiscardAllDiceFromHand(diceToDiscard);
                return true;
            }
            return false;
        }

        private void DiscardAllDiceFromHand(List<DiceInstance> diceToDiscard)
        {
            if (!endOfBattle)
            {
                ReferenceSingleton<SFXHandler>.Instance.PlaySFX(discardDiceEndTurnSFX);
            }
            OnDiscardUsedDicesWithoutExhaustEndOfTurn.Raise(diceToDiscard);
        }

        /// <summary>
        /// Adds each companion's Sea Requiem amount plus one for every discarded die carrying the
        /// action. Example: companions giving 1 and 0, with 2 matching dice, add 3. It runs before
        /// the discard event is raised, and adds nothing when the total is 0.
        /// </summary>
        private void CheckSeaRequiemAction(List<DiceInstance> diceToDiscard)
        {
            int seaRequiemAmount = 0;
            for (int i = 0; i < currentCompanions.ActiveCompanions.Count; i++)
            {
                CompanionAbility companionAbility = currentCompanions.ActiveCompanions[i].GetComponent<CompanionAbility>();
                seaRequiemAmount += companionAbility.GetSeaRequiemAmount(seaRequiemAction);
            }
            for (int i = 0; i < diceToDiscard.Count; i++)
            {
                if (diceToDiscard[i].Dice.DiceHasAction(seaRequiemAction))
                {
                    seaRequiemAmount++;
                }
            }

            if (seaRequiemAmount > 0)
            {
                seaRequiemAction.AddSeaRequiem(seaRequiemAmount);
            }
        }

        /// <summary>
        /// Every call is made regardless of earlier results, so each unit's effects run; a single
        /// 0.3 s wait follows if any of them reported activity.
        /// </summary>
        private IEnumerator PlayerAndCompanionsEndTurnActivation()
        {
            bool wait = false;
            if (playerGameObjectReference.value.GetComponent<UnitEffects>().OnEndTurnEffects())
            {
                wait = true;
            }
            for (int i = 0; i < currentCompanions.ActiveCompanions.Count; i++)
            {
                if (currentCompanions.ActiveCompanions[i].GetComponent<UnitEffects>().OnEndTurnEffects())
                {
                    wait = true;
                }
            }
            for (int i = 0; i < currentCorruptedAnimals.activeCorruptedAnimals.Count; i++)
            {
                if (currentCorruptedAnimals.activeCorruptedAnimals[i].GetComponent<CorruptedAnimalEffects>().EndPlayerTurnEffects())
                {
                    wait = true;
                }
            }

            if (wait)
            {
                yield return new WaitForSeconds(0.3f);
            }
        }

        /// <summary>
        /// Only a normal battle win raises the victory event. The Astrea-phase and hidden-boss
        /// steps below run only the player's end-of-battle effects.
        /// </summary>
        private IEnumerator BattleWonActivation()
        {
            OnPlayerBattleVictory.Raise();
            playerGameObjectReference.value.GetComponent<PlayerEffects>().OnEndOfBattleEffects();
            yield return new WaitForSeconds(0.5f);
        }

        private IEnumerator AstreaFirstPhaseDefeatedActivation()
        {
            playerGameObjectReference.value.GetComponent<PlayerEffects>().OnEndOfBattleEffects();
            yield return new WaitForSeconds(0.5f);
        }

        private IEnumerator HiddenAnomalyLevelFirstBossDefeated()
        {
            playerGameObjectReference.value.GetComponent<PlayerEffects>().OnEndOfBattleEffects();
            yield return new WaitForSeconds(0.5f);
        }

        private IEnumerator OnEndTurnDecreaseEffectsActivation()
        {
            for (int i = 0; i < currentCompanions.ActiveCompanions.Count; i++)
            {
                // Companions always decrease their effects, but only the player's result decides
                // whether to wait.
                currentCompanions.ActiveCompanions[i].GetComponent<UnitEffects>().OnEndTurnDecreaseEffects();
            }
            if (playerGameObjectReference.value.GetComponent<PlayerEffects>().OnEndTurnDecreaseEffects())
            {
                yield return new WaitForSeconds(0.3f);
            }
        }

        private IEnumerator BeforeEnemiesTurnCoroutine()
        {
            // Cleared first so that the next OnStartState rebuilds the step list for a new turn.
            init = false;

            if (astreaFirstPhaseDefeated)
            {
                // Waits for the phase-change animation to finish before clearing the flag; neither
                // the next turn nor the end of battle is requested here.
                yield return ReferenceSingleton<CoroutineHandler>.Instance.Run(astreaFirstPhaseToSecondPhaseHandler.AstreaFirstPhaseToSecondPhaseAnimation());
                astreaFirstPhaseDefeated = false;
            }
            else if (hiddenAnomalyLevelFirstBossDefeated)
            {
                yield return new WaitForSeconds(0.2f);
                // The transition panel is fetched from the pool by prefab name after its pool is
                // added; this branch likewise requests neither the next turn nor the end of
                // battle.
                ReferenceSingleton<PoolHandler>.Instance.AddPool(hiddenAnomalyLevelTransitionBetweenBossesPrefab);
                GameObject hiddenAnomalyLevelFirstBossDefeatedStartBattleOnSecondBossPanelGO = ReferenceSingleton<PoolHandler>.Instance.GetObject(hiddenAnomalyLevelTransitionBetweenBossesPrefab.name);
                HiddenAnomalyLevelTransitionBetweenBosses hiddenAnomalyLevelTransitionBetweenBosses = hiddenAnomalyLevelFirstBossDefeatedStartBattleOnSecondBossPanelGO.GetComponent<HiddenAnomalyLevelTransitionBetweenBosses>();
                hiddenAnomalyLevelTransitionBetweenBosses.Initialize();
                hiddenAnomalyLevelFirstBossDefeated = false;
            }
            else
            {
                yield return new WaitForSeconds(0.2f);

                PlayerEffects playerEffects = playerGameObjectReference.value.GetComponent<PlayerEffects>();

                // A corruption-source battle is decided by nextTurn, and other battles by whether
                // any enemy is still active. The next turn is not started while the Hourglass
                // Mirage turn is active.
                if (mapHandler.CorruptionSourceBattle)
                {
                    if (nextTurn)
                    {
                        if (!playerEffects.IsHourglassMirageTurnActive())
                        {
                            ReferenceSingleton<TurnManager>.Instance.StartNextTurn();
                        }
                    }
                    else
                    {
                        // Any dice left in hand are discarded first, subject to the same discard
                        // rules, unless the state manager reports a non-battle state or an
                        // end-of-battle state already entered.
                        if (!ReferenceSingleton<GameStateManager>.Instance.IsCurrentGameStateNonBattleStateAndUnlockablesStateOrEndOfBattleStateHasAlreadyBeingCalled() && playerDiceHolder.handDices.Count > 0)
                        {
                            DiscardAllDiceFromHand();
                            yield return new WaitForSeconds(0.3f);
                        }
                        ReferenceSingleton<GameStateManager>.Instance.TryEnterEndOfBattleStateFirstTimeOnly();
                    }
                }
                else
                {
                    if (currentCorruptedAnimals.activeCorruptedAnimals.Count > 0)
                    {
                        if (!playerEffects.IsHourglassMirageTurnActive())
                        {
                            ReferenceSingleton<TurnManager>.Instance.StartNextTurn();
                        }
                    }
                    else
                    {
                        if (!ReferenceSingleton<GameStateManager>.Instance.IsCurrentGameStateNonBattleStateAndUnlockablesStateOrEndOfBattleStateHasAlreadyBeingCalled() && playerDiceHolder.handDices.Count > 0)
                        {
                            DiscardAllDiceFromHand();
                            yield return new WaitForSeconds(0.3f);
                        }
                        ReferenceSingleton<GameStateManager>.Instance.TryEnterEndOfBattleStateFirstTimeOnly();
                    }
                }
            }
        }
    }
}
