/*
 * Runs the battle state in which the player chooses actions. On start it resets the time scale. It
 * then either ends the player turn at once, or one frame later raises OnNoCorruptionOnPlayersHand
 * with whether no mandatory action is left. Which path it takes depends on two things: whether
 * this is a corruption-source battle whose source has been purged, and whether any corrupted
 * animals remain. The purge flag is set and cleared from outside through OnCorruptionSourcePurged
 * and OnReset. An inspect-only variant keeps the same wiring but does nothing on start except
 * reset the time scale.
 */
using System;
using GalreNia;
using Astrea.Timers;
using Astrea.RunModifiers;
using Astrea.BattleActions;
using Astrea.Settings;
using GalreNia.Events;
using GalreNia.Variables;
using NaughtyAttributes;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace Astrea.GameStates
{
    /// <summary>
    /// Created as an asset from the menu. The referenced holders and the event are assigned in the
    /// inspector and are dereferenced directly in OnStartState and IsAnyMustUseDice.
    /// </summary>
    [CreateAssetMenu(fileName = "ChooseActionState", menuName = "Data/Battle/Game States/Choose Action State")]
    public class ChooseActionState : GameState
    {
        [Header("Spcefic Variables")]
        [SerializeField]
        private PlayerDiceHolder playerDiceHolder = null;

        [SerializeField]
        private CurrentCompanions currentCompanions = null;

        [SerializeField]
        private PlayerCurrentRunes playerCurrentRunes = null;

        [SerializeField]
        private CurrentCorruptedAnimals currentCorruptedAnimals = null;

        [SerializeField]
        private MapHandler mapHandler = null;

        [SerializeField]
        private ZoomableInstanceReference endTurnButtonZoomableInstanceReference = null;
        public ZoomableInstanceReference EndTurnButtonZoomableInstanceReference => endTurnButtonZoomableInstanceReference;

        [Header("Events")]
        [SerializeField]
        private BoolEvent OnNoCorruptionOnPlayersHand = null;

        /// <summary>
        /// Set by OnCorruptionSourcePurged and cleared by OnReset or by the next OnStartState of a
        /// corruption-source battle. NonSerialized keeps it out of the saved asset, so it only
        /// lives in memory.
        /// </summary>
        [NonSerialized]
        private bool corruptionSourcePurged;

        /// <summary>
        /// Only written through SetEndTurnAvailable and only read through EndTurnAvailable.
        /// ShowNonSerializedField makes it visible in the inspector for debugging.
        /// </summary>
        [NonSerialized]
        [ShowNonSerializedField]
        private bool endTurnAvailable;
        public bool EndTurnAvailable => endTurnAvailable;

        public void SetEndTurnAvailable(bool value)
        {
            endTurnAvailable = value;
        }

        public void OnReset()
        {
            corruptionSourcePurged = false;
        }

        public void OnCorruptionSourcePurged()
        {
            corruptionSourcePurged = true;
        }

        public override void OnStartState()
        {
            base.OnStartState();
            Debug.Log("ChooseActionState OnStartState");

            ReferenceSingleton<GameplayHandler>.Instance.ResetTimeScale();

            // Corruption-source battles decide from the purge flag; other battles decide from
            // whether any corrupted animal is still active.
            if (mapHandler.CorruptionSourceBattle)
            {
                if (corruptionSourcePurged == false)
                {
                    Debug.Log("ChooseActionState corruptionSourcePurged false");
                    // The check is deferred one frame through the coroutine handler. The raised
                    // value is true when no die, companion or rune action must still be used.
                    InvokeAlternatives.InvokeAfterFrame(ReferenceSingleton<CoroutineHandler>.Instance, () =>
                    {
                        OnNoCorruptionOnPlayersHand.Raise(IsAnyMustUseDice() == false);
                    });
                }
                else
                {
                    Debug.Log("ChooseActionState corruptionSourcePurged true");
                    // The flag is consumed here, so the next start of this state in a
                    // corruption-source battle runs the deferred check again unless the source is
                    // purged again.
                    corruptionSourcePurged = false;
                    OnNoCorruptionOnPlayersHand.Raise(false);
                    // With the source purged there is nothing left to choose: the event reports
                    // false and the manager is asked to move on to the end-player-turn state.
                    ReferenceSingleton<GameStateManager>.Instance.TryEnterEndPlayerTurnStateIfNotEndOfBattleStateAlreadyCalled(false);
                }
            }
            else
            {
                if (currentCorruptedAnimals.activeCorruptedAnimals.Count > 0)
                {
                    Debug.Log("ChooseActionState activeEnemies > 0");
                    InvokeAlternatives.InvokeAfterFrame(ReferenceSingleton<CoroutineHandler>.Instance, () =>
                    {
                        OnNoCorruptionOnPlayersHand.Raise(IsAnyMustUseDice() == false);
                    });
                }
                else
                {
                    // No active corrupted animals means no enemy is left to act against, so the
                    // turn is ended immediately, as in the purged case.
                    OnNoCorruptionOnPlayersHand.Raise(false);
                    ReferenceSingleton<GameStateManager>.Instance.TryEnterEndPlayerTurnStateIfNotEndOfBattleStateAlreadyCalled(false);
                }
            }
        }

        /// <summary>
        /// Either override forces false: the run modifier, or aphotic instinct being active with no
        /// doom. Otherwise any single holder reporting a must-use die or action makes it true. For
        /// example, one mandatory rune with no mandatory dice returns true.
        /// </summary>
        private bool IsAnyMustUseDice()
        {
            if (ReferenceSingleton<RunModifiersManager>.Instance.MandatoryActionsDontNeedToBeUsedRunModifierActive ||
                currentCorruptedAnimals.IsAphoticInstinctActiveAndWithNoDoom())
            {
                return false;
            }
            else
            {
                return playerDiceHolder.IsAnyMustUseDice() ||
                    currentCompanions.IsAnyMustUseDice() ||
                    playerCurrentRunes.IsAnyMustUseAction();
            }
        }
    }

    /// <summary>
    /// Uses the same inspector wiring as ChooseActionState, but OnStartState only resets the time
    /// scale. The purge flag is still set and cleared here, yet nothing in this class reads it.
    /// </summary>
    [CreateAssetMenu(fileName = "ChooseActionStateInspectOnly", menuName = "Data/Battle/Game States/Choose Action State Inspect Only")]
    public class ChooseActionStateInspectOnly : GameState
    {
        [Header("Spcefic Variables")]
        [SerializeField]
        private PlayerDiceHolder playerDiceHolder = null;

        [SerializeField]
        private CurrentCompanions currentCompanions = null;

        [SerializeField]
        private PlayerCurrentRunes playerCurrentRunes = null;

        [SerializeField]
        private CurrentCorruptedAnimals currentCorruptedAnimals = null;

        [SerializeField]
        private MapHandler mapHandler = null;

        [Header("Events")]
        [SerializeField]
        private BoolEvent OnNoCorruptionOnPlayersHand = null;

        [NonSerialized]
        private bool corruptionSourcePurged;

        public void OnReset()
        {
            corruptionSourcePurged = false;
        }

        public void OnCorruptionSourcePurged()
        {
            corruptionSourcePurged = true;
        }

        public override void OnStartState()
        {
            base.OnStartState();
            Debug.Log("ChooseActionStateInspectOnly OnStartState");

            ReferenceSingleton<GameplayHandler>.Instance.ResetTimeScale();
        }
    }
}
