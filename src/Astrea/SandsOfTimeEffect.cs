/*
 * Gives a played die a chance to be rolled again. CheckSandsOfTime rolls the chance, forcing it to
 * 100 when Hourglass Mastery is active. IsSandsOfTimeTriggeredTriggerIt then spends either a
 * Mastery stack or, after a delay, some Sands of Time stacks, plays the skill animation and sends
 * the die to RollDice. RollDice picks one of three routes: join the draw state's pending rolls,
 * hand the die to the reroll action, or switch to the rerolling state and roll itself, after which
 * DiceRollingEnd releases the queue lock and picks the next state. The two trigger flags only ever
 * become true in CheckSandsOfTime, so ResetVariablesBeforeCheckSandsOfTime has to clear them
 * first; otherwise a trigger from an earlier check stays set.
 */
using System;
using Action = System.Action;
using Astrea.BattleActions;
using Astrea.GameStates;
using DG.Tweening;
using GalreNia;
using GalreNia.Events;
using GalreNia.Variables;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "SandsOfTimeEffect", menuName = "Data/Battle/Effects/Sothis/SandsOfTime Effect")]
    public class SandsOfTimeEffect : Effect
    {
        /// <summary>
        /// Localization key for the die-type word in the opening sentence of the description.
        /// </summary>
        private const string nonHexDieID = "NonHexDie";
        
        [Header("Lose Sands Of Time")]
        [SerializeField] private int loseSandsOfTimeOnActivationAmount;
        [SerializeField] private int minSandsOfTimeAmount;
        
        [Header("Events")]
        [SerializeField] private VoidEvent OnRollDices;
        
        
        [Header("Reroll Action")]
        [SerializeField] private IntReference diceToRerollAmountIntReference;
        [SerializeField] private RerollAction rerollAction;

        [Header("Auto Rewind Effect")]
        [SerializeField] private HourglassMasteryEffect hourglassMasteryEffect;

        [Header("Precision Action Workaround")]
        [SerializeField] private PrecisionAction precisionAction;
        
        [Header("Omens")]
        [SerializeField] protected SothisOmensHandler sothisOmensHandler;
        
        public HourglassMasteryEffect HourglassMasteryEffect => hourglassMasteryEffect;

        /// <summary>
        /// NonSerialized keeps these runtime flags out of the asset data; Initialize clears all
        /// three.
        /// </summary>
        [NonSerialized]
        private bool sandsOfTimeTriggered = false;
        public bool SandsOfTimeTriggered => sandsOfTimeTriggered;
        
        [NonSerialized]
        private bool hourglassMasteryTriggered = false;
        /// <summary>
        /// Read by RollDice to decide between rolling now and deferring the roll to
        /// precisionAction; in this class it is cleared only by Initialize.
        /// </summary>
        [NonSerialized]
        public bool PrecisionActionPlayed = false;
        /// <summary>
        /// The X variant runs the same formatter, passing the number that stands for X as the
        /// amount.
        /// </summary>
        protected override string GetEffectDescriptionWithAmountReplacedWithX(string localizedDescription, int amount, GameObject effectOwner)
        {
            var effectString = GetSandsOfTimeDescription(GetNumberToReplaceWithX());
            return FormattedDescriptionReplacedWithX(effectString);
        }
        protected override string GetEffectDescriptionWithAmount(int amount, GameObject effectOwner)
        {
            return GetSandsOfTimeDescription(amount);
        }

        private string GetSandsOfTimeDescription(int amount)
        {
            // Arguments in order: the amount, the decrease clause for the configured loss, the
            // minimum and the maximum. The result is placed after a localized sentence built
            // around the die-type word.
            var effectString = Smart.Format(GetLocalizedDescription(),
                amount,
                localizationManager.GetLocalizedThenDecreaseEffect(this, loseSandsOfTimeOnActivationAmount),
                minSandsOfTimeAmount,
                MaxEffectAmount);
            return Smart.Format(localizationManager.GetLocalizedWheneverYouPlayA(), localizationManager.GetLocalizedString(nonHexDieID)) + localizationManager.GetLocalizedSpace() + effectString;
        }

        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            sandsOfTimeTriggered = false;
            hourglassMasteryTriggered = false;
            PrecisionActionPlayed = false;
        }

        public void ResetVariablesBeforeCheckSandsOfTime()
        {
            sandsOfTimeTriggered = false;
            hourglassMasteryTriggered = false;
        }
        
        /// <summary>
        /// Example: a chance of 40 with Mastery active becomes 100 and marks Mastery as the
        /// trigger. A chance of 120 without Mastery is capped at 100 by Mathf.Min. A chance of 100
        /// or more skips the Mastery check, so no Mastery stack is spent.
        /// </summary>
        public void CheckSandsOfTime(int chanceAmount, UnitEffects unitEffects)
        {
            if (chanceAmount < 100 && unitEffects.IsEffectActive(hourglassMasteryEffect, false, true))
            {
                hourglassMasteryTriggered = true;
                chanceAmount = 100;
            }
            
            if (RandomUtilities.RandomChance(Mathf.Min(chanceAmount, 100)))
            {
                sandsOfTimeTriggered = true;
            }
        }
        
        /// <summary>
        /// Returns true if is triggered, False is not is triggered
        /// </summary>
        public bool IsSandsOfTimeTriggeredTriggerIt(DiceInstance diceInstance, UnitEffects unitEffects)
        {
            // If the check did not trigger, nothing is spent, animated or rolled.
            if (!sandsOfTimeTriggered)
            {
                return false;
            }
            
            if (!hourglassMasteryTriggered)
            {
                // The stack loss runs two seconds later. For companion dice it only fires the
                // omens handler's hourglass action and marks the effect active; no stacks are
                // lost.
                InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance, 2f, () =>
                {
                    if (diceInstance.DiceOwnerEnum == DiceOwnerEnum.COMPANION)
                    {
                        sothisOmensHandler.ActivateHourglassModuleAction();
                        unitEffects.IsEffectActive(this, true, true);
                        return;
                    }

                    var sandsOfTimeAmount = unitEffects.IsEffectActiveGetAmount(this, true);
                    var loseSandsOfTimeOnActivation = loseSandsOfTimeOnActivationAmount;
                    // Example: with 5 stacks, a loss of 3 and a minimum of 3, 5 - 3 = 2 is below
                    // 3, so the loss becomes 2 and 3 stacks remain. At or below the minimum, the
                    // loss is zero or negative and the decrease below is skipped.
                    if (sandsOfTimeAmount - loseSandsOfTimeOnActivationAmount < minSandsOfTimeAmount)
                    {
                        loseSandsOfTimeOnActivation = sandsOfTimeAmount - minSandsOfTimeAmount;
                    }
                    var activateReturnFacesSagesCardAction = false;
                    // No stacks are lost when the late current action is a die instance whose face
                    // holds a RewindChantingAction.
                    if (ReferenceSingleton<BattleHandler>.Instance.LateCurrentActionInstance is DiceInstance uiDiceInstance)
                    {
                        ActionInstance actionInstance = ReferenceSingleton<BattleHandler>.Instance.LateCurrentActionInstance;
                        if (actionInstance != null && actionInstance.ActionFace.BattleAction is RewindChantingAction)
                        {
                            activateReturnFacesSagesCardAction = true;
                        }
                    }
                    
                    if (loseSandsOfTimeOnActivation > 0 && !activateReturnFacesSagesCardAction)
                    {
                        unitEffects.IsEffectActiveAndDecreaseEffect(this, loseSandsOfTimeOnActivation, true, true);
                    }
                });
            }
            else
            {
                // On the Mastery path, one Mastery stack is spent right away and Sands of Time
                // keeps all its stacks.
                unitEffects.IsEffectActiveAndDecreaseEffect(hourglassMasteryEffect, 1, true, true);
            }
            
            
            // The skill animation is always requested; the SFX and second VFX play only when the
            // sprite actually has a skill animation.
            var spriteControl = unitEffects.GetComponent<SpriteControl>();
            spriteControl.PlayAnimationForced(AnimationType.Skill, AnimationChangeType.ReturnToIdleAnimation, null);

            if (spriteControl.HasAnimation(AnimationType.Skill))
            {
                PlayEffectActivationSFX();
                SpawnSecondVFXOnPlayerPosition(4f);
            }
            
            // The die is sent to be rolled and the cursor is turned back on before true is
            // returned; the delayed stack loss may still be pending at that point.
            RollDice(diceInstance);
            ReferenceSingleton<CursorHandler>.Instance.ToggleCursor(true);
            return true;
        }

        /// <summary>
        /// Chooses how the die is rolled, based on the game state; only the third route changes the
        /// state and takes the action queue lock.
        /// </summary>
        public void RollDice(DiceInstance diceInstance)
        {
            diceInstance.KillTrail();
            diceInstance.SetDragging(false);
            Action diceRolledAction;
            GameStateManager gameStateInstance = ReferenceSingleton<GameStateManager>.Instance;
            DrawDicesState drawDiceState = gameStateInstance.DrawDiceState;
            // If any draw is pending, specific dice are waiting, the choose-dice-on-pool state is
            // current, or a blessing triggered, the die joins the draw state's batch and reports
            // back through OnRollingDiceEnded; the state is left as it is.
            if (drawDiceState.DrawDiceActionAmount > 0 || drawDiceState.DrawSpecificDiceList.Count > 0 ||
                gameStateInstance.CurrentState == gameStateInstance.ChooseDiceOnPoolState || drawDiceState.OrreryBlessingTriggered ||
                drawDiceState.SagesCardBlessingTriggered)
            {
                drawDiceState.AddDiceToRoll(diceInstance);
                diceRolledAction = () =>
                {
                    drawDiceState.OnRollingDiceEnded();
                };
                diceInstance.SetupDiceToRoll(diceRolledAction);
                return;
            }
            else if (gameStateInstance.CurrentState == gameStateInstance.RerollingDiceState)
            {
                if (ReferenceSingleton<BattleHandler>.Instance.CurrentActionInstance.ActionFace.BattleAction is RepairAction)
                {
                    InvokeAlternatives.InvokeAfterMultipleFrames(ReferenceSingleton<CoroutineHandler>.Instance, 6, () =>
                    {
                        diceToRerollAmountIntReference.ChangeAmount(1);

                        if (diceInstance.DiceOwnerEnum == DiceOwnerEnum.COMPANION)
                        {
                            rerollAction.DiceSelected(diceInstance);
                        }
                        rerollAction.SetupDieAndRoll(diceInstance, RollDiceActionType.REPAIR);
                    });
                }
                else
                {
                    InvokeAlternatives.InvokeAfterMultipleFrames(ReferenceSingleton<CoroutineHandler>.Instance, 6, () =>
                    {
                        diceToRerollAmountIntReference.ChangeAmount(1);

                        if (diceInstance.DiceOwnerEnum == DiceOwnerEnum.COMPANION)
                        {
                            rerollAction.DiceSelected(diceInstance);
                        }
                        rerollAction.SetupDieAndRoll(diceInstance, RollDiceActionType.REROLL);
                    });
                }
                return;
            }
            
            if (!PrecisionActionPlayed)
            {
                // The queue lock taken here is released in DiceRollingEnd once the die has
                // settled.
                gameStateInstance.SetActionQueueLock(true);
            }
            
            gameStateInstance.SetState(gameStateInstance.RerollingDiceState);
            diceRolledAction = () =>
            {
                DiceRollingEnd(diceInstance);
            };
            diceInstance.SetupDiceToRoll(diceRolledAction);
            Action rollDices = () =>
            {
                diceInstance.DiceRolling.RollDice();
                OnRollDices.Raise();
            };
            // When a precision action was played, the roll and the OnRollDices event wait until
            // precisionAction runs the stored delegate.
            if (!PrecisionActionPlayed)
            {
                rollDices();
            }
            else
            {
                precisionAction.SandsOfTimePrecisionAction = rollDices;
            }
        }

        /// <summary>
        /// Runs once a die rolled by this effect has settled. Companion dice first play their draw
        /// animation, and other dice wait for the hand to be repositioned. Then the queue lock is
        /// released, and the queue resumes if any action is pending or running; otherwise the
        /// choose-action state is entered, unless a die is being chosen from the pool.
        /// </summary>
        public void DiceRollingEnd(DiceInstance diceInstance)
        {
            Action openChooseMenuAction = () =>
            {
                var gameStateInstance = ReferenceSingleton<GameStateManager>.Instance;
                gameStateInstance.SetActionQueueLock(false);
                if (gameStateInstance.ActionsQueueState.IsAnyActionOnQueuesOrAnyActionsExecuting())
                {
                    gameStateInstance.SetActionsQueueState();
                }
                else if (gameStateInstance.CurrentState != gameStateInstance.ChooseDiceOnPoolState)
                {
                    gameStateInstance.SetChooseActionState();
                }
            };
            if (diceInstance.DiceOwnerEnum == DiceOwnerEnum.COMPANION)
            {
                diceInstance.PlayAnimationAfterDiceDrawCompanionsAndEnemies(openChooseMenuAction);
            }
            else
            {
                ReferenceSingleton<PlayerDiceManager>.Instance.UpdateDiceInHandPosition(openChooseMenuAction);
            }
        }
    }
}
