/*
 * Runs an area purify, or corrupt when corruptEffect is set, against every unit in the shared
 * active-units list, using the effect's stack amount after timed VFX and SFX. Most activations go
 * through a coroutine that is enqueued on the game state manager's companion-and-enemy-defeat
 * queue, which then switches to the actions queue state so it runs. In wave mode the effect also
 * fires itself when its amount reaches the owner's current corruption, and the alreadyUsed flag
 * blocks repeats until the coroutine ends. The wave optional activation purifies immediately
 * instead. The radiantBomb flag changes the description, suppresses the area action while the
 * owning companion is alive and not just recycled, and lengthens the closing pause.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GalreNia.Log;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Localization;

namespace Astrea
{
    [CreateAssetMenu(fileName = "AreaPurifyCorruptEffect", menuName = "Data/Battle/Effects/Area Purify Corrupt Effect")]
    public class AreaPurifyCorruptEffect : Effect
    {
        [Header("VFX Animation")]
        [SerializeField]
        private float delayToVFX = 0.2f;
        [SerializeField]
        private float delayToDealCorruptPurify = 1;
        
        [Header("Units")]
        [SerializeField]
        private CurrentActiveUnits currentActiveUnits;
        
        [SerializeField]
        private bool corruptEffect;
        
        [SerializeField]
        private bool useSecondVFXOnActivation;
        [Header("Radiant Bomb")]
        [SerializeField]
        private bool radiantBomb;
        public bool RadiantBomb => radiantBomb;

        [Header("Wave")]
        [SerializeField]
        private bool wave;
        public bool Wave => wave;

        [SerializeField]
        [ShowIf("wave")]
        private CellariusOmensHandler cellariusOmensHandler;

        [SerializeField]
        [ShowIf("wave")]
        private Astrea.BattleActions.TriggerEffectAction waveCrasherAction;

        [SerializeField]
        [ShowIf("wave")]
        private AchievementData waveBenderAchievementData;

        [Header("Battle Action for Purify Corrupt SFX")]
        [SerializeField]
        private Astrea.BattleActions.BattleAction battleAction;
        public Astrea.BattleActions.BattleAction BattleAction => battleAction;

        /// <summary>
        /// Wave-mode guard shared by every owner of this asset. It is set when a wave trigger
        /// enqueues the coroutine and cleared at the coroutine's end, so ActivateEffect and
        /// CheckWaveTrigger do not queue a second run meanwhile.
        /// </summary>
        private bool alreadyUsed;

        /// <summary>
        /// Chooses one of three localized templates and fills it with the battle action's
        /// description for this amount. Wave adds a second argument with the "then enemy loses all"
        /// text and trims the action text with RemoveLast.
        /// </summary>
        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            string returnDescription = "";
            if (wave)
            {
                returnDescription = UnityEngine.Localization.SmartFormat.Smart.Format(GetLocalizedDescription(), battleAction.GetActionDescription(amount).RemoveLast(), localizationManager.GetLocalizedThenEnemyLoseAllEffect(this));
            }
            else
            {
                if (!radiantBomb)
                {
                    returnDescription = UnityEngine.Localization.SmartFormat.Smart.Format(localizationManager.GetLocalizedWhenEnemyDefeatedBase(), battleAction.GetActionDescription(amount));
                }
                else
                {
                    returnDescription = UnityEngine.Localization.SmartFormat.Smart.Format(GetLocalizedDescription(), battleAction.GetActionDescription(amount));
                }
                
            }
            // The appended description is added after whichever branch was chosen.
            return returnDescription + AppendedDescription();
        }

        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            // Both Initialize and EffectIncreased run the wave check, so either applying or
            // stacking the effect can fire it.
            if (wave)
            {
                CheckWaveTrigger(effectAmount, effectOwner);
            }
        }

        public override void EffectIncreased(int effectAmount, GameObject effectOwner, GameObject source)
        {
            if (wave)
            {
                CheckWaveTrigger(effectAmount, effectOwner);
            }
        }

        /// <summary>
        /// Compares the int amount with the owner's float corruption. For example, amount 5 against
        /// corruption 4.5 fires, while amount 5 against 6 does not. Once fired, further calls do
        /// nothing until the coroutine resets alreadyUsed.
        /// </summary>
        public void CheckWaveTrigger(int effectAmount, GameObject effectOwner)
        {
            if (!alreadyUsed)
            {
                float currentCorruption = effectOwner.GetComponent<CorruptionStats>().CurrentCorruption;
                if (effectAmount >= currentCorruption)
                {
                    alreadyUsed = true;
                    EnqueueAreaPurifyCorruptCoroutine(effectAmount, effectOwner);
                }
            }
        }

        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            // A wave run is already queued, so this skips a duplicate. The amount is returned
            // unchanged on every path.
            if (wave && alreadyUsed)
            {
                return effectAmount;
            }
            EnqueueAreaPurifyCorruptCoroutine(effectAmount, effectOwner);
            return effectAmount;
        }

        private void EnqueueAreaPurifyCorruptCoroutine(int effectAmount, GameObject effectOwner)
        {
            GameStateManager gameStateManager = ReferenceSingleton<GameStateManager>.Instance;
            // Enqueuing alone does not run the coroutine. SetState moves the game into the actions
            // queue state that processes it.
            gameStateManager.ActionsQueueState.EnqueueCompanionAndEnemyDefeatAction(AreaPurifyCorruptCoroutine(effectAmount, effectOwner));
            gameStateManager.SetState(gameStateManager.ActionsQueueState, false, false);
        }

        public override int OptionalActivateEffect(int effectAmount, GameObject effectOwner)
        {
            // The wave path acts synchronously: no coroutine, no delays, and the effect is not
            // removed from the owner.
            if (wave)
            {
                UnitEffects unitEffects = effectOwner.GetComponent<UnitEffects>();
                unitEffects.IsEffectActive(this);
                var currentActiveEnemies = currentActiveUnits.GetCurrentActiveUnits();

                int amountCount = effectAmount;
                // The halved amount rounds up: 7 becomes CeilToInt(3.5) = 4.
                if (waveCrasherAction.UseHalfOfTheEffect)
                {
                    amountCount = Mathf.CeilToInt(amountCount / 2f);
                }

                // When useSecondVFXOnActivation is set, only the second VFX is considered. If that
                // VFX is disabled, neither VFX nor activation SFX plays.
                if (useSecondVFXOnActivation)
                {
                    if (IsSecondVFXEnabled())
                    {
                        SpawnSecondVFX(GetVFXOwnerPosition(effectOwner), 5);
                        PlayEffectActivationSFX();
                    }
                }
                else if (IsVFXEnabled())
                {
                    SpawnVFX(GetVFXOwnerPosition(effectOwner), 5);
                    PlayEffectActivationSFX();
                }
                for (int i = 0; i < currentActiveEnemies.Count; i++)
                {
                    if (currentActiveEnemies[i] != null)
                    {
                        // Null slots in the active-units list are skipped, and each remaining unit
                        // is purified by the possibly halved amount.
                        currentActiveEnemies[i].GetComponent<CorruptionStats>()
                            .Purify(amountCount, null,
                                CorruptionPurifyModifierEnum.NONE, false);
                    }
                }

                if (battleAction != null)
                {
                    battleAction.PlaySFX();
                }

                // The stack is reduced by the wave crasher action's configured amount rather than
                // removed.
                if (waveCrasherAction.DecreaseEffect)
                {
                    unitEffects.IsEffectActiveAndDecreaseEffect(this, waveCrasherAction.DecreaseEffectAmount);
                }
            }
            else
            {
                // Same enqueue-and-switch sequence as EnqueueAreaPurifyCorruptCoroutine, for the
                // non-wave optional activation.
                GameStateManager gameStateManager = ReferenceSingleton<GameStateManager>.Instance;
                gameStateManager.ActionsQueueState.EnqueueCompanionAndEnemyDefeatAction(
                    AreaPurifyCorruptCoroutine(effectAmount, effectOwner));
                gameStateManager.SetState(gameStateManager.ActionsQueueState, false, false);    
            }
            
            return effectAmount;
        }

        /// <summary>
        /// Order of steps: optional VFX after delayToVFX, then the effect is removed from its
        /// owner, then a wait of delayToDealCorruptPurify. After that the area purify or corrupt
        /// lands, the battle action SFX plays, and a final pause runs before the wave guard is
        /// reset.
        /// </summary>
        private IEnumerator AreaPurifyCorruptCoroutine(int effectAmount, GameObject effectOwner)
        {
            bool showAction = false;
            if (radiantBomb)
            {
                // A radiant bomb whose companion is still alive and not just recycled skips
                // everything below, so it only detonates after its owner is defeated or recycled.
                if (!effectOwner.GetComponent<CompanionCorruptionStats>().IsDefeated() &&
                    !effectOwner.GetComponent<CompanionEffects>().JustRecycled)
                {
                    showAction = true;
                }
            }
            UnitEffects unitEffects = effectOwner.GetComponent<UnitEffects>();
            unitEffects.IsEffectActive(this);
            if (!showAction)
            {
                if (useSecondVFXOnActivation)
                {
                    if (IsSecondVFXEnabled())
                    {
                        yield return new WaitForSeconds(delayToVFX);
                        PlayEffectActivationSFX();
                        SpawnSecondVFX(GetVFXOwnerPosition(effectOwner), 5);
                    }
                }
                else if (IsVFXEnabled())
                {
                    yield return new WaitForSeconds(delayToVFX);
                    PlayEffectActivationSFX();
                    SpawnVFX(GetVFXOwnerPosition(effectOwner), 5);
                }

                // The owner loses the effect before the delayed area hit lands.
                unitEffects.RemoveEffect(this, false);
                yield return new WaitForSeconds(delayToDealCorruptPurify);
                // The unit list is read after the delay, so the hit targets whoever is active at
                // that moment.
                var currentActiveEnemies = currentActiveUnits.GetCurrentActiveUnits();
                for (int i = 0; i < currentActiveEnemies.Count; i++)
                {
                    if (currentActiveEnemies[i] != null)
                    {
                        CorruptionStats corruptionStats = currentActiveEnemies[i].GetComponent<CorruptionStats>();
                        if (corruptEffect)
                        {
                            // Corrupting skips corrupted animals that are already defeated. Every
                            // other non-null unit is corrupted.
                            if (!(corruptionStats is CorruptedAnimalCorruptionStats && corruptionStats.IsDefeated()))
                            {
                                corruptionStats.Corrupt(effectAmount, null, CorruptionPurifyModifierEnum.NONE,
                                false);
                            }
                        }
                        else
                        {
                            // The achievement check runs before the purify, so it sees a player
                            // unit that was already defeated when the wave hit.
                            if (wave && !waveBenderAchievementData.IsUnlocked() && corruptionStats is PlayerCorruptionStats && corruptionStats.IsDefeated())
                            {
                                waveBenderAchievementData.Unlock(true);
                            }
                            
                            corruptionStats.Purify(effectAmount, null,
                            CorruptionPurifyModifierEnum.NONE, false);
                        }
                    }
                }

                if (battleAction != null)
                {
                    battleAction.PlaySFX();
                }
                
                // Closing pause: 0.7 s for a radiant bomb, 0.5 s otherwise.
                yield return new WaitForSeconds(radiantBomb ? 0.7f : 0.5f);

                if (wave)
                {
                    // Clearing the guard here lets a later wave trigger enqueue again.
                    alreadyUsed = false;
                    ActivateTamedRemorasOmen(effectAmount, effectOwner);
                }
            }
        }

        private void ActivateTamedRemorasOmen(int effectAmount, GameObject effectOwner)
        {
            // The omen fires only if the wave owner is defeated by the time the coroutine
            // finishes.
            if (effectOwner.GetComponent<CorruptionStats>().IsDefeated())
            {
                cellariusOmensHandler.ActivateTamedRemorasOmen(effectAmount);
            }
        }
    }
}
