/*
 * Fires the star-activation event with an amount, optionally after another battle action. Without
 * the extra action, the incoming amount is raised unchanged. With it, or on a plain Cast, the omen
 * logic first applies battleActionBeforeConjure. GetActivateAmount then turns the amount into a
 * count that adds the player's stacks of an effect and scales the sum. When VFX are enabled, the
 * same steps run in VFXCoroutine on the actions queue, which waits vfxDelay before raising the
 * event.
 */
using GalreNia.Events;
using NaughtyAttributes;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "ConjureAction", menuName = "Data/Battle/Battle Actions/Orion/Conjure Action")]
    public class ConjureAction : BattleAction
    {
        #region Editorials
        [Header("Action Specifics")]
        [SerializeField]
        private IntEvent OnActivateStarAbility;
        [SerializeField]
        private bool enableBasedOnEffect;
        [SerializeField, ShowIf("enableBasedOnEffect")]
        private Effect activateStarBasedEffect;
        [SerializeField, ShowIf("enableBasedOnEffect")]
        private float effectMultiplier;
        [Header("Aquarian Puzzle Workaround")]
        [SerializeField]
        private bool lastStarActivationWithDelay;
        [SerializeField, ShowIf("lastStarActivationWithDelay")]
        private VoidEvent OnActivateLastStarActivationWithDelay;
        [Header("VFX")]
        [SerializeField]
        private float vfxDelay;
        [Header("Extra Action")]
        [SerializeField]
        private bool enableBattleActionBeforeConjure;
        [SerializeField, ShowIf("enableBattleActionBeforeConjure")]
        private BattleAction battleActionBeforeConjure;
        [SerializeField, ShowIf("enableBattleActionBeforeConjure")]
        private OmenLogic battleActionBeforeConjureOmenLogic;
        [Header("Righteous Conjuration")]
        [SerializeField]
        private bool righteousConjuration;
        #endregion

        #region Publics
        /// <summary>
        /// Inverse of effectMultiplier rounded up: 0.5 gives 2, and 0.3 gives ceil(3.33) = 4.
        /// </summary>
        public int EffectDivider => Mathf.CeilToInt(1f/effectMultiplier);
        public bool EnableBattleActionBeforeConjure => enableBattleActionBeforeConjure;
        public BattleAction BattleActionBeforeConjure => battleActionBeforeConjure;
        #endregion

        /// <summary>
        /// Only the effect-based mode can refuse a cast, and only when the scaled activation count
        /// would be zero or less; enabling the extra action skips this check.
        /// </summary>
        public override bool CheckConditionToBeCasted(int amount)
        {
            if(enableBattleActionBeforeConjure)
            {
                return true;
            }

            if(enableBasedOnEffect)
            {
                return GetActivateAmount(amount) > 0;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Adds the player's active stacks of activateStarBasedEffect to amount, scales the sum and
        /// rounds up: 3 stacks, amount 2 and multiplier 0.5 give ceil(2.5) = 3. A multiplier of 0
        /// yields 0.
        /// </summary>
        public int GetActivateAmount(int amount)
        {
            return Mathf.CeilToInt((BattleHandler.Instance.PlayerGameObject.GetComponent<PlayerEffects>().IsEffectActiveGetAmount(activateStarBasedEffect) + amount) * effectMultiplier);
        }

        public override void CastAmount(int amount, GameObject source)
        {
            if (enableBattleActionBeforeConjure)
            {
                if (GalreNia.VFXHandler.Instance.IsVFXEnabled())
                {
                    GameStateManager.Instance.ActionsQueueState.EnqueueAction(VFXCoroutine(source, amount));
                    GameStateManager.Instance.SetActionsQueueState();
                }
                else
                {
                    battleActionBeforeConjureOmenLogic.ActivateOmen(battleActionBeforeConjure, amount, null, source, CorruptionPurifyModifierEnum.NONE);
                    // Righteous conjuration drops the cast amount, so only the effect stacks feed
                    // the activation count.
                    if (righteousConjuration)
                    {
                        amount = 0;
                    }
                    OnActivateStarAbility.Raise(GetActivateAmount(amount));
                    CheckCancelAutoOnDiceCastedOnRuneCasted(source);
                }
            }
            else
            {
                // Without the extra action the amount bypasses GetActivateAmount and is raised as
                // given; the delayed-activation event is raised first when that option is set.
                if (lastStarActivationWithDelay)
                {
                    OnActivateLastStarActivationWithDelay.Raise();
                }
                OnActivateStarAbility.Raise(amount);
            }
        }

        /// <summary>
        /// Mirrors CastAmount, except that the synchronous path hands target to the omen logic.
        /// </summary>
        public override void CastTargetAmount(GameObject target, int amount, GameObject source)
        {
            if (enableBattleActionBeforeConjure)
            {
                if (GalreNia.VFXHandler.Instance.IsVFXEnabled())
                {
                    GameStateManager.Instance.ActionsQueueState.EnqueueAction(VFXCoroutine(source, amount));
                    GameStateManager.Instance.SetActionsQueueState();
                }
                else
                {
                    battleActionBeforeConjureOmenLogic.ActivateOmen(battleActionBeforeConjure, amount, target, source, CorruptionPurifyModifierEnum.NONE);
                    if (righteousConjuration)
                    {
                        amount = 0;
                    }
                    OnActivateStarAbility.Raise(GetActivateAmount(amount));
                    CheckCancelAutoOnDiceCastedOnRuneCasted(source);
                }
            }
            else
            {
                if (lastStarActivationWithDelay)
                {
                    OnActivateLastStarActivationWithDelay.Raise();
                }
                OnActivateStarAbility.Raise(amount);
            }
        }
        
        /// <summary>
        /// Casts with amount 0, so the activation count comes from effect stacks alone.
        /// </summary>
        public override void Cast(GameObject source)
        {
            if (GalreNia.VFXHandler.Instance.IsVFXEnabled())
            {
                GameStateManager.Instance.ActionsQueueState.EnqueueAction(VFXCoroutine(source, 0));
                GameStateManager.Instance.SetActionsQueueState();
            }
            else
            {
                OnActivateStarAbility.Raise(GetActivateAmount(0));
                CheckCancelAutoOnDiceCastedOnRuneCasted(source);
            }
        }

        private IEnumerator VFXCoroutine(GameObject source, int amount)
        {
            // The VFX, SFX and extra action happen at once; only the star activation waits for
            // vfxDelay.
            SpawnVFXOnPlayerPosition(4f);
            if (IsVFXEnabled())
            {
                PlaySFX();
            }

            if (enableBattleActionBeforeConjure)
            {
                battleActionBeforeConjureOmenLogic.ActivateOmen(battleActionBeforeConjure, amount, null, source, CorruptionPurifyModifierEnum.NONE);
            }

            if (righteousConjuration)
            {
                amount = 0;
            }

            yield return new WaitForSeconds(vfxDelay);
            OnActivateStarAbility.Raise(GetActivateAmount(amount));
            CheckCancelAutoOnDiceCastedOnRuneCasted(source);
        }
    }
}
