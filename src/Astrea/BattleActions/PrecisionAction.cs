/*
 * Lets the player pick the face a chosen die shows. Cast blocks interaction, marks precision as
 * played for the sands of time effect, waits past the corruption update and then queues a
 * coroutine on the action queue. That coroutine enters the precision state and shows a pooled
 * face-picking panel for the first chosen die. It skips this when no enemy is active or when the
 * die's non-player owner is defeated. The panel reports the pick through DiceFaceChosen, which
 * rotates the die, returns it to its place and picks the next game state based on sands of time
 * and the queue.
 */
using System;
using System.Collections;
using UnityEngine;
using GalreNia;
using GalreNia.Variables;
using GalreNia.Types;

namespace Astrea.BattleActions {
    [CreateAssetMenu(fileName = "PrecisionAction", menuName = "Data/Battle/Battle Actions/Tactical Actions/Precision Action")]
    public class PrecisionAction : ChooseDiceAction {
        [Header("Action Specifics")]
        [SerializeField] private GameObject precisionPanelPrefab;
        /// <summary>
        /// Its camera is assigned to the panel's canvas only when the panel pool is first created.
        /// </summary>
        [SerializeField] private CameraReference dicePreviewCameraReference;

        [Header("Dice Rotation Animation")]
        [SerializeField] private float diceRotationAnimationDuration;
        [SerializeField] private AnimationCurve diceRotationAnimationCurve;


        [Header("Debug")]
        [SerializeField] private bool precisionDiceDebug;

        [Header("Precision Action Workaround")]
        [SerializeField] private PlayerEffectsList playerEffectsList;

        /// <summary>
        /// Caches the panel component after first use; it is not serialized, so it is not stored
        /// with the asset.
        /// </summary>
        [NonSerialized] private DicePreviewPrecisionActionCanvas precisionPanel;

        // Sand of time precision action, to skip the end of precision action callback, if there's one
        public Action SandsOfTimePrecisionAction;

        GameStateManager gameStateManager => ReferenceSingleton<GameStateManager>.Instance;

        /// <summary>
        /// Sets the flag the sands of time effect reads; it is cleared again after a face has been
        /// chosen and the die has returned.
        /// </summary>
        public void SetPrecisionActionPlayed() {
            playerEffectsList.SandsOfTimeEffect.PrecisionActionPlayed = true;
        }

        public override void Cast(GameObject source) {
            if (precisionDiceDebug) {
                (ReferenceSingleton<BattleHandler>.Instance.CurrentActionInstance as DiceInstance).DestroyDiceDisposeAction();
            }

            gameStateManager.TryEnterNoInteractionState();

            SetPrecisionActionPlayed();

            // Wait after corruption effect
            InvokeAlternatives.InvokeAfterMultipleFrames(ReferenceSingleton<CoroutineHandler>.Instance, ReferenceSingleton<BattleHandler>.Instance.FramesToWaitToUpdateCorruption + 1, () => {
                // The action is enqueued first, and then the queue state is set, so the new
                // coroutine is picked up.
                ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(PrecisionActionCoroutine());
                ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
            });
        }


        /// <summary>
        /// If no enemy is active, or the die has a non-player owner that is defeated, nothing is
        /// shown and no state is set here.
        /// </summary>
        private IEnumerator PrecisionActionCoroutine() {
            bool noValidTarget = false;

            // Check if there's any enemies
            if (!ReferenceSingleton<BattleHandler>.Instance.CurrentCorruptedAnimals.IsAnyEnemyActive()) {
                noValidTarget = true;
            }

            // Check if dice owner died
            if (diceList[0].DiceOwnerEnum != DiceOwnerEnum.PLAYER && diceList[0].ActionOwner.GetComponent<CorruptionStats>().IsDefeated()) {
                noValidTarget = true;
            }

            if (!noValidTarget) {
                gameStateManager.SetState(gameStateManager.PrecisionActionState, false, false);

                // Waits for the end of the frame after switching state, before touching the die's
                // visuals or the panel.
                yield return new WaitForEndOfFrame();

                diceList[0].DiceVisuals.SetNoOutlineLayer();

                // The pool is looked up by prefab name; a null result means no pool exists yet, so
                // one is added and the lookup is repeated.
                GameObject panel = ReferenceSingleton<PoolHandler>.Instance.GetObject(precisionPanelPrefab.name);

                // Create pool
                if (panel == null) {
                    ReferenceSingleton<PoolHandler>.Instance.AddPool(precisionPanelPrefab);
                    panel = ReferenceSingleton<PoolHandler>.Instance.GetObject(precisionPanelPrefab.name);

                    panel.GetComponent<Canvas>().worldCamera = dicePreviewCameraReference.value;
                }

                // The component is resolved only on first use and reused for later casts.
                if (precisionPanel == null) {
                    precisionPanel = panel.GetComponent<DicePreviewPrecisionActionCanvas>();
                }

                precisionPanel.ShowDiceFaceChoosePanel(diceList[0], this);
            }
        }

        /// <summary>
        /// Called with the picked face. The rotation starts here, and the remaining steps wait in a
        /// coroutine for the rotation's duration.
        /// </summary>
        public void DiceFaceChosen(DiceFace diceFace) {
            diceList[0].RotateToDiceFace(diceFace, diceRotationAnimationDuration, diceRotationAnimationCurve);

            ReferenceSingleton<CoroutineHandler>.Instance.Run(DiceFaceChosenCoroutine());
        }

        private IEnumerator DiceFaceChosenCoroutine() {
            precisionPanel.HideDiceFaceChoosePanel();

            // Waiting exactly the rotation duration lets the rotation finish before the return
            // animation starts.
            yield return new WaitForSeconds(diceRotationAnimationDuration);

            diceList[0].GoBackToOriginalPositionAnimation(false, () => {
                diceList[0].UpdateDiceFace(true);
                ResetVariables();

                // When sands of time has triggered, a registered callback replaces the usual
                // next-state choice. Otherwise the choose-action state is entered if the queue is
                // idle, and the queue state resumes if work remains.
                if (playerEffectsList.SandsOfTimeEffect.SandsOfTimeTriggered) {
                    if (SandsOfTimePrecisionAction != null) {
                        SandsOfTimePrecisionAction();
                    } else if (!gameStateManager.ActionsQueueState.IsAnyActionOnQueuesOrAnyActionsExecuting()) {
                        gameStateManager.SetChooseActionState();
                    } else {
                        gameStateManager.SetActionsQueueState();
                    }
                } else if (!gameStateManager.ActionsQueueState.IsAnyActionOnQueuesOrAnyActionsExecuting()) {
                    gameStateManager.SetChooseActionState();
                } else {
                    gameStateManager.SetActionsQueueState();
                }

                // Reset precision action condition for the hand dice
                playerEffectsList.SandsOfTimeEffect.PrecisionActionPlayed = false;
            });

            // This runs immediately, not inside the animation callback.
            ReferenceSingleton<PlayerDiceManager>.Instance.UpdateDiceInHandPosition(null);
        }
    }
}
