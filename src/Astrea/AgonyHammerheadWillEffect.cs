/*
 * Describes and applies a configured battle action tied to the end of a turn. The description
 * joins a localized "when" clause with a body chosen by hammerheadEffect: either the action's own
 * description or a line saying the owner receives the action's effect. On activation the action is
 * cast on the owner with the given amount. When VFX are enabled, the cast runs as a queued
 * coroutine with feedback and delays first; otherwise it runs at once. The returned amount is
 * always the input unchanged.
 */
using System.Collections;
using Astrea.BattleActions;
using GalreNia.Extensions;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "AgonyHammerheadWillEffect", menuName = "Data/Battle/Effects/AgonyHammerheadWill Effect")]
    public class AgonyHammerheadWillEffect : Effect
    {
        /// <summary>
        /// Action whose CastTargetAmount does the real work; its description or its Effect also
        /// supplies the description text.
        /// </summary>
        [SerializeField] private DefaultEffectAction effectAction;
        [SerializeField] private float delayToApplyDoom;
        [SerializeField] private bool hammerheadEffect;

        protected override string GetLocalizedDescription()
        {
            return "";
        }
        
        /// <summary>
        /// Ignores the incoming amount and passes -1 to the shared builder instead.
        /// </summary>
        protected override string GetEffectDescriptionWithAmountReplacedWithX(string localizedDescription, int amount, GameObject effectOwner)
        {
            return GetHammerheadAgonyDescription(-1);
        }
        
        protected override string GetEffectDescriptionWithAmount(int amount, GameObject effectOwner)
        {
            return GetHammerheadAgonyDescription(amount);
        }
        
        private string GetHammerheadAgonyDescription(int amount)
        {
            string whenDescription = "";
            string effectDescription = "";
            // When true, the clause reads "end of your turn" and the action describes itself; when
            // false, it reads "end of its turn" and names the effect the owner receives.
            if (hammerheadEffect)
            {
                whenDescription = localizationManager.GetLocalizedAtTheEndOfYourTurn(true);
                effectDescription = effectAction.GetActionDescription(amount).LowercaseFirst();
            }
            else
            {
                whenDescription = localizationManager.GetLocalizedAtTheEndOfItsTurn(true);
                effectDescription = localizationManager.GetLocalizedEffectOwnerReceiveEffectFormatted(
                    effectAction.Effect, amount);
            }

            
            return whenDescription + effectDescription;
        }
        
        public override int ActivateEffect(int amount, GameObject effectOwner)
        {
            if (IsVFXEnabled())
            {
                // The coroutine is queued first and the game is then switched to the actions queue
                // state so the queue processes it.
                ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(
                    ApplyEffectCoroutine(amount, effectOwner));
                ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
            }
            else
            {
                ApplyEffect(effectOwner, amount);
            }

            return amount;
        }

        private IEnumerator ApplyEffectCoroutine(int amount, GameObject effectOwner)
        {
            // Defeat is checked when the coroutine runs, not when it was queued, so a unit
            // defeated in between gets nothing.
            if (!effectOwner.GetComponent<CorruptionStats>().IsDefeated())
            {
                // Total wait is 1.25 times delayToApplyDoom: with a delay of 1, feedback appears
                // after 0.25s and the cast follows 1s later.
                yield return new WaitForSeconds(delayToApplyDoom/4);
                effectOwner.GetComponent<UnitEffects>().IsEffectActive(this, appendOnList: true);
                PlayEffectActivationSFX();
                SpawnVFX(GetVFXOwnerPosition(effectOwner), 4);
                yield return new WaitForSeconds(delayToApplyDoom);
                
                ApplyEffect(effectOwner, amount);
            }
        }

        private void ApplyEffect(GameObject effectOwner, int amount)
        {
            effectAction.CastTargetAmount(effectOwner, amount);
        }
    }
}
