/*
 * After a dodge, purifies every corrupted animal, with the purify scaled by the corruption dodged.
 * DodgeEffect calls ActivateThunderingRiposte with its stack amount and the dodged amount. The
 * first call queues ThunderingRiposteActivation and switches to the actions queue state. Later
 * calls before the coroutine runs only raise timesAmount, which adds waves that reuse the first
 * call's values. Each wave makes one critical check on purifyAmount * corruptionDodgedAmount and
 * purifies every current target with the result. A looping VFX object is held on the asset while
 * the waves run and is pooled at the end.
 */
using System.Collections;
using System.Collections.Generic;
using Febucci.UI;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    /// <summary>
    /// This class represents the Thundering Riposte Effect.
    /// ThunderingRiposte Effect -> on Dodge purify all, purify is multiplied by number of corruptions resolved by dodge.
    /// </summary>
    [CreateAssetMenu(fileName = "ThunderingRiposteEffect", menuName = "Data/Battle/Effects/Austra/ThunderingRiposte Effect")]
    public class ThunderingRiposteEffect : Effect
    {
        #region FIELDS

        [Header("Thundering Riposte Effects")]
        [SerializeField]
        private BattleActions.PurifiedLightningAction purifiedLightningAction;
        [SerializeField]
        private CurrentCorruptedAnimals currentCorruptedAnimals;

        [Header("Description")]
        [SerializeField]
        private BattleActions.PurifyAction purifyAction;

        /// <summary>
        /// Number of queued waves. It is cleared by Initialize and when the coroutine finishes.
        /// </summary>
        [System.NonSerialized]
        private int timesAmount = 0;

        /// <summary>
        /// Holds the third VFX while the waves run, so the end of the coroutine can stop its
        /// emission and pool it. It is null when none is active.
        /// </summary>
        [System.NonSerialized]
        private GameObject constantVFXGameObjectDuringThunderingRiposte;

        /// <summary>
        /// Position the lightning VFX starts from, written into each spawned lightning's first
        /// grandchild.
        /// </summary>
        [SerializeField]
        private Vector2 lightningStartPosition = new Vector2(4.5f, 6f);

        #endregion

        #region GETTERS && SETTERS
        
        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            if (amount == EffectsValues.NO_VALUE)
            {
                // NO_VALUE becomes -1 before reaching the purify action description.
                amount = -1;
            }
            
            return Smart.Format(localizationManager.GetLocalizedWheneverYouDodgeCorruption(), Smart.Format(localizationManager.GetLocalizedForEach(), purifyAction.GetActionDescription(amount).RemoveLast(), GetLocalizedDescription())) + AppendedDescription();
        }

        protected override string AppendedDescription()
        {
            return "\n" + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedThisPurifyCanTriggerCritical();
        }
        
        #endregion

        #region EFFECT METHODS

        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            timesAmount = 0;
        }

        public int ActivateThunderingRiposte(int effectAmount, GameObject effectOwner, int corruptionDodgedAmount)
        {
            // Example: two dodges before the coroutine starts give one coroutine with two waves,
            // both using the first dodge's amounts.
            if (timesAmount == 0)
            {
                GameStateManager gameStateManager = ReferenceSingleton<GameStateManager>.Instance;
                gameStateManager.ActionsQueueState.EnqueueAction(ThunderingRiposteActivation(effectAmount, effectOwner, corruptionDodgedAmount));
            
                gameStateManager.SetState(gameStateManager.ActionsQueueState);
            }

            timesAmount++;
            
            return effectAmount;
        }
        
        private IEnumerator ThunderingRiposteActivation(int purifyAmount, GameObject effectOwner, int corruptionDodgedAmount)
        {
            yield return new WaitForSeconds(0.1f);
            
            var targets = currentCorruptedAnimals.activeCorruptedAnimals;
            
            // Without targets no feedback, VFX or waves occur, but the counter and VFX cleanup
            // below still run.
            if (targets.Count > 0)
            {
                PlayerEffects playerEffects = effectOwner.GetComponent<PlayerEffects>();
                playerEffects.IsEffectActive(this, true, false);
                
                // Constant VFX
                if (IsThirdVFXEnabled())
                {
                    // Kept in the field so the cleanup after the waves can find it.
                    constantVFXGameObjectDuringThunderingRiposte = GetThirdVFX();
                    constantVFXGameObjectDuringThunderingRiposte.GetComponent<ParticleEmissionController>().SetActive(true);
                }
                
                yield return new WaitForSeconds(0.5f);
                        
                for (int i = 0; i < timesAmount; i++)
                {
                    if (targets.Count > 0)
                    {
                        // Attack Player Animation
                        effectOwner.GetComponent<PlayerSpriteControl>().PlayAnimationForced(AnimationType.Attack,
                            AnimationChangeType.ReturnToIdleAnimation);
                        
                        // Critical
                        int finalPurifyAmount = playerEffects.IsPlayerCriticalCheckCritical(purifyAmount * corruptionDodgedAmount, false, false);

                        // The critical check happens once per wave and its result hits every
                        // target. For example, a purify of 2 with 3 corruption dodged checks the
                        // critical on 6.
                        for (int j = 0; j < targets.Count; j++)
                        {
                            targets[j].GetComponent<CorruptionStats>().Purify(finalPurifyAmount);
                            
                            if (IsSecondVFXEnabled())
                            {
                                if (IsSecondVFXEnabled())
                                {
                                    PlayEffectActivationSFX();
                                }
                                GameObject lightning =
                                    GetSecondVFX(GetVFXOwnerPosition(targets[j]), 3f);
                                lightning.transform.GetChild(0).GetChild(0).position  = lightningStartPosition;
                            }
                        }
                        
                        // The purify sound plays once per wave, after all targets are hit.
                        purifiedLightningAction.PurifyAction.PlaySFX();

                        // Waits the action's corrupt-purify delay between waves, but not after the
                        // last one.
                        if (i < timesAmount - 1)
                        {
                            yield return new WaitForSeconds(purifiedLightningAction.DelayBetweenCorruptPurify);
                        }
                    }
                }
            }

            timesAmount = 0;
            
            // The reference is nulled after pooling, so a later activation does not reuse an
            // object already returned to the pool.
            if (constantVFXGameObjectDuringThunderingRiposte != null)
            {
                constantVFXGameObjectDuringThunderingRiposte.GetComponent<ParticleEmissionController>().SetActive(false);
                ReferenceSingleton<PoolHandler>.Instance.StoreObject(constantVFXGameObjectDuringThunderingRiposte, 5);
                constantVFXGameObjectDuringThunderingRiposte = null;
            }
        }
        #endregion
    }
}
