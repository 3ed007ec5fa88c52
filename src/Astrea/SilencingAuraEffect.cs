/*
 * Aura that silences the player's runes. Each activation queues a start-of-turn coroutine that
 * plays feedback on the corrupted animals and disables all runes, then switches to the actions
 * queue state. Removal reactivates the runes unless the check is on and another sentinel still
 * holds the aura.
 */
using Astrea.BattleActions;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea {
    [CreateAssetMenu(fileName = "SilencingAuraEffect", menuName = "Data/Battle/Effects/Enemy/SilencingAura Effect")]
    public class SilencingAuraEffect : AuraEffects
    {
        [Header("Silencing Aura Effect")]
        [SerializeField] private PlayerCurrentRunes playerCurrentRunes;
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;
        /// <summary>
        /// When set, runes stay disabled while any other sentinel still has this aura active.
        /// </summary>
        [SerializeField] private bool checkIfOtherSentinelWithSameEffect;

        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            // The amount passes through unchanged; the aura does not count down here.
            ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueStartOfTurnAction(SilenceCoroutine(effectAmount, effectOwner));
            ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState, false, false);
            return effectAmount;
        }

        public override void RemoveEffect(int effectAmount, GameObject effectOwner)
        {            
            if (checkIfOtherSentinelWithSameEffect)
            {
                List<GameObject> allSentinelCorruptedAnimals = currentCorruptedAnimals.GetCorruptedAnimalsNotCorruptionSource();
                for (int i = 0; i < allSentinelCorruptedAnimals.Count; i++)
                {
                    if (allSentinelCorruptedAnimals[i] != effectOwner && allSentinelCorruptedAnimals[i].GetComponent<CorruptedAnimalEffects>().IsEffectActive(this, false, true))
                    {
                        //Another sentinel has the effect active, we don't remove the runes
                        return;
                    }
                }
            }
            // Reached when the check is off or no other sentinel holds the aura.
            playerCurrentRunes.SilencingAuraRemovedActivateRunes();
        }

        /// <summary>
        /// Waits 0.3 seconds before the feedback and 0.6 seconds after disabling the runes before
        /// the coroutine finishes.
        /// </summary>
        public IEnumerator SilenceCoroutine(int effectAmount, GameObject effectOwner)
        {
            yield return new WaitForSeconds(0.3f);
            UnitEffects unitEffects = effectOwner.GetComponent<UnitEffects>();
            //Play the FX in all corrupted animals that is not from corruption source
            currentCorruptedAnimals.PlayFeedbackOfCorruptedAnimalWithSilencingAura();
            playerCurrentRunes.DisableAllRunes();
            yield return new WaitForSeconds(0.6f);
        }
    }
}
