/*
 * Wraps another battle action so that it can only be cast when the player has enough astrium, and
 * can optionally require an active star ability. After the cast it can grant astrium and charge an
 * astrium cost. Casting checks run in a fixed order: the star requirement, then the astrium
 * threshold, then the wrapped action's own condition. Every cast path funnels into a Default*
 * method that runs the wrapped action, then the gain, then the cost, then the auto-cancel check.
 * When VFX and the delay are both on, that method is queued behind a coroutine that plays the
 * effects and waits first.
 */
using System.Collections;
using Astrea.GameElements;
using GalreNia;
using NaughtyAttributes;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "BattleActionWithMinimumAstriumAction", menuName = "Data/Battle/Battle Actions/Orion/BattleActionWithMinimumAstrium Action")]
    public class BattleActionWithMinimumAstriumAction : BattleAction
    {
        [Header("Minimun Astrium Action")]
        [SerializeField] private BattleAction battleAction;
        /// <summary>
        /// Hidden in the inspector when variableMinimumAstriumAmount is set, because the threshold
        /// then becomes the action value passed to CheckAstriumAmount.
        /// </summary>
        [SerializeField, HideIf(nameof(variableMinimumAstriumAmount))] private int minimumAstriumAmount;
        [SerializeField] private bool variableMinimumAstriumAmount;
        /// <summary>
        /// Charged after every cast by CheckAstriumCost. A value of 0 or less charges nothing, and
        /// exactly 9 calls the remove effect instead of a decrease.
        /// </summary>
        [SerializeField] private int astriumCost;
        [SerializeField] private bool disableAstriumCostDescription;
        /// <summary>
        /// When set, the wrapped action is cast through its valueless overloads and any action
        /// value is dropped.
        /// </summary>
        [SerializeField] private bool noActionValueAction;
        /// <summary>
        /// A value above 0 replaces the incoming action value; 0 or less passes the incoming value
        /// through.
        /// </summary>
        [SerializeField, HideIf(nameof(noActionValueAction))] private int fixedActionValue;

        [SerializeField] private bool enableStarRequirementAction;
        [SerializeField, ShowIf(nameof(enableStarRequirementAction))] private StarRequirementAction starRequirementAction;

        [SerializeField] private bool enableGainAstrium;
        [SerializeField, ShowIf(nameof(enableGainAstrium))] private int gainAstriumAmount;
        /// <summary>
        /// Cast on the player with gainAstriumAmount as its amount, before the astrium cost is
        /// charged.
        /// </summary>
        [SerializeField, ShowIf(nameof(enableGainAstrium))] private DefaultEffectAction gainAstriumEffectAction;

        [Header("VFX")]
        [SerializeField] private bool enableVFXDelay;
        [SerializeField, ShowIf(nameof(enableVFXDelay))] private float vfxDelay;

        public BattleAction BattleAction => battleAction;
        public int MinimumAstriumAmount => minimumAstriumAmount;
        public bool VariableMinimumAstriumAmount => variableMinimumAstriumAmount;
        public int AstriumCost => astriumCost;
        public bool DisableAstriumCostDescription => disableAstriumCostDescription;
        public int FixedActionValue => fixedActionValue;
        public bool EnableGainAstrium => enableGainAstrium;
        public int GainAstriumAmount => gainAstriumAmount;
        public DefaultEffectAction GainAstriumEffectAction => gainAstriumEffectAction;
        /// <summary>
        /// Looked up through GetComponent on every access rather than cached.
        /// </summary>
        private PlayerEffects playerEffects => ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<PlayerEffects>();

        /// <summary>
        /// Defers entirely to the wrapped action; the astrium and star checks apply only to the
        /// overload that takes an action value.
        /// </summary>
        public override bool CheckConditionToBeCasted(bool playerHand, DiceOwnerEnum diceOwnerEnum)
        {
            return battleAction.CheckConditionToBeCasted(playerHand, diceOwnerEnum);
        }

        /// <summary>
        /// Evaluation short-circuits in order: star requirement (only when enabled), then the
        /// astrium threshold, then the wrapped action's condition, so the wrapped action is not
        /// consulted if astrium is short.
        /// </summary>
        public override bool CheckConditionToBeCasted(int actionValue)
        {
            bool starRequirementCondition = true;

            if (enableStarRequirementAction)
                starRequirementCondition = starRequirementAction.CheckConditionToBeCasted(actionValue);

            return starRequirementCondition && CheckAstriumAmount(actionValue) && battleAction.CheckConditionToBeCasted(actionValue);
        }

        public bool CheckAstriumAmount(int actionValue)
        {
            // Example: with the variable flag set and actionValue 3, an astrium amount of 2 fails;
            // with a fixed minimum of 5, an amount of 5 passes because the comparison is
            // inclusive.
            return GetAstriumAmount() >= (variableMinimumAstriumAmount ? actionValue : minimumAstriumAmount);
        }

        private int GetAstriumAmount()
        {
            return ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<PlayerEffects>().IsPlayerAstriumGetAmount(false);
        }

        public override void CastTargetAmount(GameObject target, int actionValue, GameObject source)
        {
            // The delayed path needs both global VFX and this asset's enableVFXDelay; the cast
            // then runs from the actions queue after vfxDelay seconds instead of right away.
            if (IsVFXEnabled() && enableVFXDelay)
            {
                ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(VFXCoroutine(target, () =>
                {
                    DefaultCastTargetAmount(target, actionValue, source, false);
                }));

                // Switches the game into the actions queue state so the queued coroutine is
                // processed.
                ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
                return;
            }

            DefaultCastTargetAmount(target, actionValue, source);
        }

        /// <summary>
        /// Order matters: the wrapped action resolves first, then astrium is gained, then the cost
        /// is charged, and only then the auto-cancel check runs.
        /// </summary>
        protected void DefaultCastTargetAmount(GameObject target, int actionValue, GameObject source, bool ignoreCheckCancelAutoOnDiceCastedOnRuneCasted = false)
        {
            if (noActionValueAction)
            {
                battleAction.CastTarget(target, source);
            }
            else
            {
                if (fixedActionValue > 0)
                    battleAction.CastTargetAmount(target, fixedActionValue, source);
                else
                    battleAction.CastTargetAmount(target, actionValue, source);
            }

            CheckGainAstrium();
            CheckAstriumCost();

            // Callers pass true to defer this check; KarmicExchangeAction runs it itself after its
            // orb activation finishes.
            if (!ignoreCheckCancelAutoOnDiceCastedOnRuneCasted)
                CheckCancelAutoOnDiceCastedOnRuneCasted(source);
        }

        /// <summary>
        /// Same delayed-or-immediate choice as CastTargetAmount, with the VFX placed on the source.
        /// </summary>
        public override void CastAmount(int actionValue, GameObject source)
        {
            if (IsVFXEnabled() && enableVFXDelay)
            {
                ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(VFXCoroutine(source, () =>
                {
                    DefaultCastAmount(actionValue, source);
                }));

                ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
                return;
            }

            DefaultCastAmount(actionValue, source);
        }

        protected void DefaultCastAmount(int actionValue, GameObject source)
        {
            if (noActionValueAction)
            {
                battleAction.Cast(source);
            }
            else
            {
                if (fixedActionValue > 0)
                    battleAction.CastAmount(fixedActionValue, source);
                else
                    battleAction.CastAmount(actionValue, source);
            }

            CheckGainAstrium();
            CheckAstriumCost();
            CheckCancelAutoOnDiceCastedOnRuneCasted(source);
        }

        /// <summary>
        /// Unlike the other cast paths, the immediate branch still waits: interaction is blocked
        /// and DefaultCast runs one frame later through the coroutine handler.
        /// </summary>
        public override void Cast(GameObject source)
        {
            if (IsVFXEnabled() && enableVFXDelay)
            {
                ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(VFXCoroutine(source, () =>
                {
                    DefaultCast(source);
                }));

                ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
                return;
            }

            ReferenceSingleton<GameStateManager>.Instance.SetNoInteractionState();

            InvokeAlternatives.InvokeAfterFrame(ReferenceSingleton<CoroutineHandler>.Instance, () =>
            {
                DefaultCast(source);
            });
        }

        /// <summary>
        /// Ignores noActionValueAction and fixedActionValue and always uses the wrapped action's
        /// valueless Cast.
        /// </summary>
        private void DefaultCast(GameObject source)
        {
            battleAction.Cast(source);
            CheckGainAstrium();
            CheckAstriumCost();
            CheckCancelAutoOnDiceCastedOnRuneCasted(source);
        }

        /// <summary>
        /// Plays the sound and spawns the effect at the owner's position, then waits vfxDelay
        /// seconds before running the deferred cast.
        /// </summary>
        private IEnumerator VFXCoroutine(GameObject vfxOwner, System.Action afterDelayAction)
        {
            PlaySFX();
            SpawnVFX(GetVFXOwnerPosition(vfxOwner), 4f);
            yield return new WaitForSeconds(vfxDelay);

            afterDelayAction();
        }

        /// <summary>
        /// Public so that other actions using this asset only as an astrium rule, such as
        /// PrecisionExchangeAction, can charge the cost after their own cast.
        /// </summary>
        public void CheckAstriumCost()
        {
            if (astriumCost > 0)
            {
                if (astriumCost == 9)
                    playerEffects.IsPlayerAstriumRemoveEffect();
                else
                    playerEffects.IsPlayerAstriumDecreaseEffect(astriumCost);
            }
        }

        private void CheckGainAstrium()
        {
            // The player object is used as both target and source of the gain effect.
            if (enableGainAstrium)
                gainAstriumEffectAction.CastTargetAmount(ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject, gainAstriumAmount, ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject);
        }
    }
}
