/*
 * Purifies random corrupted animals, batching activations into one queued coroutine. The first
 * activation enqueues PurifyRandomEnemy and switches to the actions queue state. Every activation
 * raises timesAmount. The coroutine reads timesAmount after its short wait, so activations that
 * arrive earlier add extra hits. Each hit picks a random target, plays the attack animation, runs
 * the first call's amount through the player's critical check and purifies. The counter is reset
 * when the coroutine ends.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    /// <summary>
    /// This class represents the Sky Piercer Effect.
    /// SkyPiercer Effect -> purifies a random enemy.
    /// </summary>
    [CreateAssetMenu(fileName = "SkyPiercerEffect", menuName = "Data/Battle/Effects/Austra/SkyPiercer Effect")]
    public class SkyPiercerEffect : Effect
    {
        #region FIELDS

        [Header("Sky Piercer Effect")]

        [SerializeField]
        private CurrentCorruptedAnimals currentCorruptedAnimals;

        [SerializeField]
        private float timeBetweenPurifiesVFX;

        [SerializeField]
        private float timeBetweenPurifies;
        [SerializeField]
        private BattleActions.PurifyAction purifyAction;

        /// <summary>
        /// Hit counter kept on the asset. It is cleared by Initialize and at the end of
        /// PurifyRandomEnemy.
        /// </summary>
        [System.NonSerialized]
        private int timesAmount = 0;
        
        #endregion
        #region GETTERS && SETTERS

        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            return Smart.Format(GetLocalizedDescription(), localizationManager.GetLocalizedWhereXTimes(purifyAction.GetActionDescription(amount).RemoveLast(), amount == EffectsValues.NO_VALUE, "", true)) + AppendedDescription();
        }

        protected override string AppendedDescription()
        {
            // Adds a second line stating the purify can trigger a critical, which matches the
            // critical check applied to each hit.
            return "\n" + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedThisPurifyCanTriggerCritical();
        }
        
        #endregion

        #region EFFECT METHODS

        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            timesAmount = 0;
        }

        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            // Example: three activations before the coroutine reads the counter give one coroutine
            // and three hits, all using the first call's amount.
            if (timesAmount == 0)
            {
                GameStateManager gameStateManager = ReferenceSingleton<GameStateManager>.Instance;
                gameStateManager.ActionsQueueState.EnqueueAction(PurifyRandomEnemy(effectAmount, effectOwner));
            
                gameStateManager.SetState(gameStateManager.ActionsQueueState);
            }

            timesAmount++;
            
            return effectAmount;
        }

        private IEnumerator PurifyRandomEnemy(int purifyAmount, GameObject effectOwner)
        {
            yield return new WaitForSeconds(0.05f);
            
            var targets = currentCorruptedAnimals.activeCorruptedAnimals;
            
            // With no targets the whole volley is skipped, but the counter is still reset below.
            if (targets.Count > 0)
            {
                PlayerEffects playerEffects = effectOwner.GetComponent<PlayerEffects>();
                // Activation feedback is shown once for the whole volley, before the first hit.
                playerEffects.IsEffectActive(this, true, false);

                yield return new WaitForSeconds(0.3f);

                for (int i = 0; i < timesAmount; i++)
                {
                    // The live target list is checked before each hit, so the remaining hits are
                    // skipped once it is empty.
                    if (targets.Count > 0)
                    {
                        // Each hit picks independently, so the same animal can be hit more than
                        // once.
                        GameObject target = targets.PickRandom();

                        if (IsVFXEnabled())
                        {
                            PlayEffectActivationSFX();
                            SpawnVFX(GetVFXOwnerPosition(target), 3f);
                            
                            // With VFX, the VFX delay paces every hit.
                            yield return new WaitForSeconds(timeBetweenPurifiesVFX);
                        }
                    
                        // Attack Player Animation
                        effectOwner.GetComponent<PlayerSpriteControl>().PlayAnimationForced(AnimationType.Attack,
                            AnimationChangeType.ReturnToIdleAnimation);
                        
                        // Critical
                        int finalPurifyAmount = playerEffects.IsPlayerCriticalCheckCritical(purifyAmount, false, false);
                        
                        target.GetComponent<CorruptionStats>().Purify(finalPurifyAmount);

                        // Without VFX, timeBetweenPurifies is waited between hits but not after
                        // the last one.
                        if (!IsVFXEnabled() && i < timesAmount - 1)
                        {
                            yield return new WaitForSeconds(timeBetweenPurifies);
                        }
                    }
                }
            }
            
            timesAmount = 0;
        }
        #endregion
    }
}
