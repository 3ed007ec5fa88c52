/*
 * A battle effect asset that casts a madness hex on its owner when initialized and can reroll a
 * die the player is playing. CheckCursedSands rolls a percentage chance. On success it schedules a
 * clamped decrease of this effect's stacks, plays feedback, sends the die to RollDice and returns
 * true. RollDice picks how to roll from the current game state: it uses the draw flow, the active
 * RerollAction, or a locked rerolling state. The locked rerolling state is released only through
 * DiceRollingEnd.
 */
using Astrea.BattleActions;
using Astrea.GameStates;
using GalreNia.Events;
using GalreNia.Variables;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;
using UnityEngine.Serialization;

namespace Astrea
{
    [CreateAssetMenu(fileName = "CursedSandsEffect", menuName = "Data/Battle/Effects/Enemy/CursedSands Effect")]
    public class CursedSandsEffect : Effect
    {
        [Header("Lose Sands Of Time")]
        [SerializeField] private int loseCursedSandsOnActivationAmount;
        [SerializeField] private int minCursedSandsAmount;
        [SerializeField] private int madnessHexAmount;
        [SerializeField] private HexAction madnessHexAction;

        [Header("Events")]
        [SerializeField] private VoidEvent OnRollDices;
        
        [Header("Reroll Action")] 
        [SerializeField] private IntReference diceToRerollAmountIntReference;
        [SerializeField] private ActionInstanceReference actionInstanceReference;

        [Header("Description")]
        [SerializeField] private SandsOfTimeEffect sandsOfTimeEffect;


        /// <summary>
        /// Read-only access to the per-trigger loss and the floor used by the clamped decrease in
        /// CheckCursedSands.
        /// </summary>
        public int LoseCursedSandsOnActivationAmount => loseCursedSandsOnActivationAmount;
        public int MinCursedSandsAmount => minCursedSandsAmount;

        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            string atTheStartOfTheBattle = localizationManager.GetLocalizedAtTheStartOfTheBattle();
            string madnessHex = madnessHexAction.GetActionDescription(madnessHexAmount).LowercaseFirst();
            string animalSoulUpgradePhase0 = atTheStartOfTheBattle + madnessHex + "\n";

            string amountAsString = amount.ToString();
            // NO_VALUE shows a localized placeholder instead of a number and later drops the
            // battle-start hex line, which leaves only the generic trigger text.
            if (amount == EffectsValues.NO_VALUE)
            {
                amountAsString = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedX();
            }
            string fixedBaseDieDescription = Smart.Format(sandsOfTimeEffect.GetLocalizedDescriptionExternal(), amountAsString, localizationManager.GetLocalizedThenDecreaseEffect(this, this.loseCursedSandsOnActivationAmount), minCursedSandsAmount, 1);
            string whenYouPlayAHexDice = Smart.Format(localizationManager.GetLocalizedWheneverYouPlayA(), localizationManager.GetLocalizedString("HexDie")) + localizationManager.GetLocalizedSpace() + fixedBaseDieDescription;
            if (amount == EffectsValues.NO_VALUE)
            {
                return whenYouPlayAHexDice;
            }
            return animalSoulUpgradePhase0 + whenYouPlayAHexDice;
        }
        
        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            madnessHexAction.CastAmount(madnessHexAmount, effectOwner);
        }
        
        public bool CheckCursedSands(DiceInstance diceInstance, int chanceAmount, UnitEffects unitEffects)
        {
            // The chance is capped at 100, so larger values still mean a certain trigger; for
            // example, 130 becomes 100.
            if (RandomUtilities.RandomChance(Mathf.Min(chanceAmount, 100)))
            {
                // The stack decrease is deferred through the coroutine handler with an argument of
                // 2, while the feedback and roll below start immediately.
                InvokeAlternatives.Invoke(ReferenceSingleton<GalreNia.CoroutineHandler>.Instance, 2, () =>
                {
                    int currentAmount = unitEffects.IsEffectActiveGetAmount(this, true);

                    int amount = loseCursedSandsOnActivationAmount;

                    // The loss is clamped so the stack never drops below minCursedSandsAmount.
                    // With current 5, loss 3 and min 3, only 2 are removed; with current 3 or
                    // less, amount is 0 or negative and nothing is removed.
                    if (currentAmount - loseCursedSandsOnActivationAmount < minCursedSandsAmount)
                    {
                        amount = currentAmount - minCursedSandsAmount;
                    }

                    if (amount > 0)
                    {
                        unitEffects.IsEffectActiveAndDecreaseEffect(this, amount, true, true);
                    }
                });
                
                SpawnSecondVFX(GetVFXOwnerPosition(unitEffects.gameObject), 5);
                unitEffects.GetComponent<SpriteControl>().PlayAnimationForced(AnimationType.Skill);
                RollDice(diceInstance);
                ReferenceSingleton<CursorHandler>.Instance.ToggleCursor(true);
                return true;
            }
            
            return false;
        }
        
        public void RollDice(DiceInstance diceInstance)
        {
            // Stops the trail and dragging so the die is released from the pointer before it is
            // rolled.
            diceInstance.KillTrail();
            diceInstance.SetDragging(false);

            System.Action onRollingDiceEnds = null;
            GameStateManager gameStateManager = ReferenceSingleton<GameStateManager>.Instance;
            DrawDicesState drawDiceState = gameStateManager.DrawDiceState;
            
            // In the draw or choose-from-pool states, the die joins DrawDiceState's roll and
            // reports back to it when done; it starts rolling at once only in the draw state.
            if (gameStateManager.CurrentState == drawDiceState || gameStateManager.CurrentState == gameStateManager.ChooseDiceOnPoolState)
            {
                drawDiceState.AddDiceToRoll(diceInstance);
                onRollingDiceEnds = () => { drawDiceState.OnRollingDiceEnded(); } ;
                diceInstance.SetupDiceToRoll(onRollingDiceEnds);
                if (gameStateManager.CurrentState == drawDiceState)
                {
                    diceInstance.DiceRolling.RollDice();
                }
            }
            else if (gameStateManager.CurrentState == gameStateManager.RerollingDiceState)
            {
                // During a reroll, the reroll counter is changed by one and, six frames later, the
                // referenced action's BattleAction is cast to RerollAction and rolls the die.
                diceToRerollAmountIntReference.ChangeAmount(1);
                InvokeAlternatives.InvokeAfterMultipleFrames(ReferenceSingleton<GalreNia.CoroutineHandler>.Instance, 6, () =>
                {
                    ((actionInstanceReference.Value.ActionFace.BattleAction as RerollAction)).SetupDieAndRoll(diceInstance, RollDiceActionType.REROLL);
                });
            }
            else
            {
                // From any other state, the action queue is locked and the state switches to
                // rerolling; DiceRollingEnd is the callback that later unlocks it.
                gameStateManager.SetActionQueueLock(true);
                gameStateManager.SetState(gameStateManager.RerollingDiceState);
                onRollingDiceEnds = () => { DiceRollingEnd(); } ;
                diceInstance.SetupDiceToRoll(onRollingDiceEnds);
                new System.Action(() =>
                {
                    diceInstance.DiceRolling.RollDice();
                    OnRollDices.Raise();
                }).Invoke();
            }
        }
        
        public void DiceRollingEnd()
        {
            // Runs after hand positions update: it unlocks the queue, resumes the actions queue if
            // anything is pending or executing, and otherwise returns to choose-action unless the
            // choose-from-pool state is current.
            System.Action end = () =>
            {
                GameStateManager gameStateManager = ReferenceSingleton<GameStateManager>.Instance;
                gameStateManager.SetActionQueueLock(false);
                if (gameStateManager.ActionsQueueState.IsAnyActionOnQueuesOrAnyActionsExecuting())
                {
                    gameStateManager.SetActionsQueueState();
                }
                else
                {
                    if (gameStateManager.CurrentState != gameStateManager.ChooseDiceOnPoolState)
                    {
                        gameStateManager.SetChooseActionState();
                    }
                }
            };
            
            ReferenceSingleton<PlayerDiceManager>.Instance.UpdateDiceInHandPosition(end);
        }
    }
}
