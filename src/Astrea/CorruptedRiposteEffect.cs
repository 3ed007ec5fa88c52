/*
 * Riposte effect for corrupted animals that answers a trigger by queuing dice activations on the
 * owner, each preceded by an optional lightning strike. ActivateEffectWithSource queues one setup
 * step, one basic die per effect amount with a boost die after each while the owner is boosted,
 * and one end step, then switches the game into the actions queue state. corruptedRiposteActivated
 * groups triggers: while it is set, further triggers only add dice, and the end step clears it and
 * returns the constant VFX to the pool.
 */
using System.Collections;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "CorruptedRiposteEffect", menuName = "Data/Battle/Effects/Enemy/CorruptedRiposte Effect")]
    public class CorruptedRiposteEffect : Effect
    {
        [SerializeField] private float lightningStartPositionY = 6f;
        [SerializeField] private float initialDelay = 0.3f;
        [SerializeField] private float delayToSpawnLightningVFX = 0.3f;
        //The mana die plays after the lightning effect, this will control the time the VFX spawn after the Lightning has TOUCHED the owner of the effect
        [SerializeField] private float delayToPlayDieAfterVFX = 0.2f;
        //How long to spawn another lightning and play the dice feedback
        [SerializeField] private float delayToPlaySecondDieAndOn = 0.3f;

        /// <summary>
        /// Looping VFX kept on for the whole riposte, created in setup and stored back in the pool
        /// at the end.
        /// </summary>
        [System.NonSerialized] private GameObject constantVFXGameObjectDuringThunderingRiposte;
        /// <summary>
        /// Set from the first trigger until the end step runs, so setup and end are queued once per
        /// riposte.
        /// </summary>
        [System.NonSerialized] private bool corruptedRiposteActivated;
        

        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            this.corruptedRiposteActivated = false;
        }
        public override int ActivateEffectWithSource(int effectAmount, GameObject effectOwner, GameObject source)
        {
            if (!corruptedRiposteActivated)
            {
                ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAfterAction(CorruptedRiposteSetup(effectOwner));
            }
            CorruptedAnimalActivation corruptedAnimalActivation = effectOwner.GetComponent<CorruptedAnimalActivation>();

            // Example: amount 2 with a boosted owner queues setup, basic, boost, basic, boost,
            // then the end step; only the first basic die skips the leading delay.
            for (int i = 0; i < effectAmount; i++)
            {
                ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAfterAction(CorruptedRipostedBasicDieActivation(effectOwner, i == 0));
                //The basic die will be active for each effect amount, but the boost die will only boost the effect if the owner is boosted
                if (corruptedAnimalActivation.IsBoosted)
                {
                    ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAfterAction(CorruptedRipostedBoostDieActivation(effectOwner));
                }
            }
            if (!corruptedRiposteActivated)
            {
                this.corruptedRiposteActivated = true;
                // The end step is queued with EnqueueAfterAfterAction, not EnqueueAfterAction like
                // the setup and dice steps.
                ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAfterAfterAction(CorruptedRipostedEnd());
                ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState, false, false);
            }
            return effectAmount;
        }

        private IEnumerator CorruptedRiposteSetup(GameObject effectOwner)
        {
            // Marks the effect active on the owner after the initial delay, then turns on the
            // constant VFX and waits before the first lightning.
            yield return new WaitForSeconds(this.initialDelay);
            CorruptedAnimalEffects corruptedAnimalEffects = effectOwner.GetComponent<CorruptedAnimalEffects>();
            corruptedAnimalEffects.IsEffectActive(this, true, true);

            if (IsThirdVFXEnabled())
            {
                this.constantVFXGameObjectDuringThunderingRiposte = GetThirdVFX(0f);

                this.constantVFXGameObjectDuringThunderingRiposte.GetComponent<ParticleEmissionController>().SetActive(true);
                yield return new WaitForSeconds(this.delayToSpawnLightningVFX);
            }
        }

        /// <summary>
        /// The first basic die starts right away; later ones wait delayToPlaySecondDieAndOn so the
        /// strikes are spaced out.
        /// </summary>
        private IEnumerator CorruptedRipostedBasicDieActivation(GameObject effectOwner, bool first)
        {
            if (!first)
            {
                yield return new WaitForSeconds(this.delayToPlaySecondDieAndOn);
            }
            if (IsSecondVFXEnabled())
            {
                SpawnCorruptedRiposteLightningVFX(effectOwner);

                yield return new WaitForSeconds(this.delayToPlayDieAfterVFX);
            }

            CorruptedAnimalActivation corruptedAnimalActivation = effectOwner.GetComponent<CorruptedAnimalActivation>();

            yield return corruptedAnimalActivation.BasicDiceActivation(AnimationType.Attack);
        }

        /// <summary>
        /// Unlike the basic die, this always waits first, since it follows a basic die in the
        /// queue.
        /// </summary>
        private IEnumerator CorruptedRipostedBoostDieActivation(GameObject effectOwner)
        {
            yield return new WaitForSeconds(this.delayToPlaySecondDieAndOn);
            if (IsSecondVFXEnabled())
            {
                SpawnCorruptedRiposteLightningVFX(effectOwner);

                yield return new WaitForSeconds(this.delayToPlayDieAfterVFX);
            }

            CorruptedAnimalActivation corruptedAnimalActivation = effectOwner.GetComponent<CorruptedAnimalActivation>();

            yield return corruptedAnimalActivation.BoostDiceActivation(AnimationType.Attack);
        }

        /// <summary>
        /// The lightning VFX is spawned at the owner's position, then its grandchild is moved to
        /// the owner's x at height lightningStartPositionY, so the bolt starts from that fixed
        /// height.
        /// </summary>
        private void SpawnCorruptedRiposteLightningVFX(GameObject effectOwner)
        {
            Vector2 positionOfLightning = new Vector2(GetVFXOwnerPosition(effectOwner).x, this.lightningStartPositionY);
            PlayEffectActivationSFX();
            GameObject lightningVFX = GetSecondVFX(GetVFXOwnerPosition(effectOwner), 3f);
            lightningVFX.transform.GetChild(0).GetChild(0).position = positionOfLightning;
        }

        /// <summary>
        /// Only when setup created the constant VFX does this wait 0.2 seconds, stop its emission
        /// and hand it to the pool with a 5 second value; the flag is cleared either way.
        /// </summary>
        private IEnumerator CorruptedRipostedEnd()
        {
            if (this.constantVFXGameObjectDuringThunderingRiposte != null)
            {
                yield return new WaitForSeconds(0.2f);
                this.constantVFXGameObjectDuringThunderingRiposte.GetComponent<ParticleEmissionController>().SetActive(false);
                ReferenceSingleton<PoolHandler>.Instance.StoreObject(this.constantVFXGameObjectDuringThunderingRiposte, 5f);
            }
            this.corruptedRiposteActivated = false;
        }
    }
}
