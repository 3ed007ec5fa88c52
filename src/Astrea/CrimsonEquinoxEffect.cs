/*
 * Counts purification down against the effect's amount. When a purify reaches the remaining
 * amount, the stack is consumed and one dice activation is queued, or two if the owner is boosted.
 * After the last activation a callback restores the stack to its starting amount, unless the
 * linked singularity effect is in state one or changing state. German uses the base description;
 * other languages show the starting amount.
 */
using System.Collections;
using GalreNia.Log;
using UnityEngine;
using UnityEngine.Localization;

namespace Astrea
{
    [CreateAssetMenu(fileName = "CrimsonEquinoxEffect", menuName = "Data/Battle/Effects/Enemy/CrimsonEquinox Effect")]
    public class CrimsonEquinoxEffect : Effect
    {
        [Header("State Two Effect")]
        [SerializeField]
        private SingularityGoddessEffect singularityGoddessEffect;
        
        [Header("VFX")]
        [SerializeField]
        private float delayToDiceActivation = 0;
        [SerializeField]
        private float delayToVFXSpawn = 0;

        /// <summary>
        /// Set while queued dice activations are pending, so further purifies are ignored until the
        /// callback clears it.
        /// </summary>
        [System.NonSerialized]
        private bool alreadyActivated;

        /// <summary>
        /// Captured in Initialize and reused both for the description and for the restored stack
        /// size.
        /// </summary>
        [System.NonSerialized]
        private int startingAmount;
        
        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            if (LanguagesIndexes.IsCurrentLanguageGerman())
            {
                return base.GetEffectDescription(amount, effectOwner);
            }
            else
            {
                return UnityEngine.Localization.SmartFormat.Smart.Format(GetLocalizedDescription(), localizationManager.GetLocalizedEffectOwnerReceiveFormatted(true, startingAmount).RemoveLast());
            }
        }

        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            alreadyActivated = false;
            startingAmount = effectAmount;
        }

        public override int ActivateEffectWithPurifyAmountAndSource(int effectAmount, GameObject effectOwner, int purifyAmount, GameObject source)
        {
            if (alreadyActivated)
            {
                return effectAmount;
            }
            // Amount 3 and purify 5 gives -2, which triggers activation. Amount 5 and purify 2
            // gives 3, so the stack just drops by 2.
            int remainingPurifyForRemoveEffect = effectAmount - purifyAmount;
            var unitEffects = effectOwner.GetComponent<UnitEffects>();
            if (remainingPurifyForRemoveEffect <= 0)
            {
                alreadyActivated = true;
                unitEffects.IsEffectActiveAndDecreaseEffect(this, purifyAmount, true, false);
                // Runs after the final dice activation. It clears alreadyUsed in every case, but
                // re-adds the full stack only when the singularity effect is neither in state one
                // nor changing state.
                System.Action action = () =>
                {
                    if (!singularityGoddessEffect.StateOne && !singularityGoddessEffect.ChangingAstreaState)
                    {
                        unitEffects.RemoveEffect(this, false);
                        unitEffects.AddEffect(this, startingAmount, true, false, null, true);
                    }
                    alreadyActivated = false;
                };
                // When boosted, the basic activation runs first without a callback, then the boost
                // activation carries it, so the restore waits for both.
                if (effectOwner.GetComponent<CorruptedAnimalActivation>().IsBoosted)
                {
                    ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(DiceActivation(effectOwner, true, null));
                    ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(DiceActivation(effectOwner, false, action));
                }
                else
                {
                    ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(DiceActivation(effectOwner, true, action));
                }
                // Switches to the actions queue state so the enqueued activations run.
                ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
            }
            else
            {
                // The remaining amount is still positive, so the stack only shrinks by the purify.
                unitEffects.IsEffectActiveAndDecreaseEffect(this, purifyAmount);
            }
            
            return effectAmount;
            
        }

        /// <summary>
        /// Waits 0.5 s with VFX or 0.2 s without, then flags the effect as active. It spawns the
        /// VFX with its delays, waits on the animal's basic or boost dice coroutine, pauses 0.3 s,
        /// and finally invokes the callback, if one was given.
        /// </summary>
        private IEnumerator DiceActivation(GameObject effectOwner, bool basic, System.Action afterActivationAction)
        {
            var ca = effectOwner.GetComponent<CorruptedAnimalActivation>();
            
            yield return new WaitForSeconds(IsVFXEnabled() ? 0.5f : 0.2f);
            effectOwner.GetComponent<UnitEffects>().IsEffectActive(this);
            if (IsVFXEnabled())
            {
                yield return new WaitForSeconds(delayToVFXSpawn);
                SpawnVFX(GetVFXOwnerPosition(effectOwner), 5);
                PlayEffectActivationSFX();
                yield return new WaitForSeconds(delayToDiceActivation);
            }
            if (basic)
            {
                yield return ca.BasicDiceActivation(AnimationType.Attack);
            }
            else
            {
                yield return ca.BoostDiceActivation(AnimationType.Attack);
            }
            yield return new WaitForSeconds(0.3f);
            afterActivationAction?.Invoke();
        }
    }
}
