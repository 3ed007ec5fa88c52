/*
 * Coordinates a boss made of several bodies through one effect asset. Initialize snapshots the
 * active corrupted animals, and ShareEffectWithOtherAstreas copies an effect from its source onto
 * the other enemies that are not at infinity corruption. When one body is defeated, a queued
 * coroutine turns it into a ball (infinity corruption, new data, new over-corruption cap) as long
 * as enemies remain. If none remain, it queues the move to the second phase: achievement,
 * animations and looping SFX, end of battle, optional heart recovery, and the second-phase package
 * forced as the current battle's animals.
 */
using System.Collections;
using System.Collections.Generic;
using Astrea.BattleActions;
using FMOD.Studio;
using FMODUnity;
using GalreNia;
using GalreNia.Events;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "OmniSoulEffect", menuName = "Data/Battle/Effects/Enemy/OmniSoul Effect")]
    public class OmniSoulEffect : Effect
    {
        [Header("Omni Soul Effect")]
        [SerializeField]
        private CurrentCorruptedAnimals currentCorruptedAnimals;
        
        [SerializeField]
        private CorruptedAnimalData astreaBallCorruptedAnimalData;
        public CorruptedAnimalData AstreaBallCorruptedAnimalData => astreaBallCorruptedAnimalData;

        public void SetAstreaBallCorruptedAnimalData(CorruptedAnimalData astreaBallCorruptedAnimalData)
        {
            this.astreaBallCorruptedAnimalData = astreaBallCorruptedAnimalData;
        }

        [SerializeField]
        private SolarRebirthAction solarRebirthAction;
        
        [SerializeField]
        private BattleCorruptedAnimals astreaSecondPhasePackage;

        [SerializeField]
        private VoidEvent OnRecoverAllHearts;
        
        [SerializeField]
        private VoidEvent OnStopBattleBGM;

        [Header("VFX")]
        [SerializeField]
        private float dealayToFeedbackAndMainVFX = 0.7f;
        [SerializeField]
        private float delayToEffectSpread = 1f;

        [Header("Second Phase Animation")]
        [SerializeField]
        private float delayToBouncingAnimation;
        
        [SerializeField]
        private float delayToEndOfBattleInitialize;

        [Header("Astrea Level")]
        [SerializeField]
        private DifficultyLevel astreaLevel;

        [Header("Cryptic Memento Omen")]
        [SerializeField]
        private StartBattleStartEndTurnOmensHandler startBattleStartEndTurnOmensHandler;

        [Header("SFX")]
        [SerializeField]
        private EventReference wobblingSFX;
        
        /// <summary>
        /// Passed by ref to PlayLoopableSFX, so the started wobbling loop's instance is stored on
        /// this asset.
        /// </summary>
        public EventInstance LoopableEventInstance;
        
        [Header("Achievements")]
        [SerializeField]
        private StellarHasteAchievementData stelllarHasteAchievementData;

        public void SetAstreaSecondPhasePackage(BattleCorruptedAnimals astreaSecondPhasePackage)
        {
            this.astreaSecondPhasePackage = astreaSecondPhasePackage;
        }

        /// <summary>
        /// Owners with a ball transition in progress. Repeat defeats of a listed owner are ignored,
        /// and an owner leaves the list only when the ball branch completes.
        /// </summary>
        [System.NonSerialized]
        private List<GameObject> astreasChangingState = new List<GameObject>();
        /// <summary>
        /// Copy taken at Initialize. The second phase swaps sprite data and animation on every body
        /// in it.
        /// </summary>
        public List<GameObject> corruptedAnimalObjects = new List<GameObject>();

        /// <summary>
        /// Among several bodies that reach the no-enemy branch together, this lets only the first
        /// queue the second phase.
        /// </summary>
        [System.NonSerialized]
        private bool moreThanOnceAstreaDefeatedFirstAstreaAlreadyCalledGoToSecondPhase;

        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            corruptedAnimalObjects = currentCorruptedAnimals.activeCorruptedAnimals.Duplicate();
            astreasChangingState.Clear();
            moreThanOnceAstreaDefeatedFirstAstreaAlreadyCalledGoToSecondPhase = false;
        }

        public void ShareEffectWithOtherAstreas(GameObject effectToShareSource, Effect effectToShare, int effectAmount, GameObject oneEffectOwner)
        {
            // Only the call whose source is this owner spreads the effect, so calls arriving with
            // a different source do nothing.
            if (effectToShareSource != oneEffectOwner)
            {
                return;
            }
            List<GameObject> enemiesToApplyEffect = currentCorruptedAnimals.GetEnemiesNotInfinityCorruptionAndNotEffectOwner(oneEffectOwner);
            if (enemiesToApplyEffect.Count > 0)
            {
                // Nothing is queued when there are no eligible targets.
                ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(ShareEffectWithOtherAstreasCoroutine(oneEffectOwner, enemiesToApplyEffect, effectToShare, effectAmount));
            }
        }

        private IEnumerator ShareEffectWithOtherAstreasCoroutine(GameObject oneEffectOwner, List<GameObject> enemiesToApplyEffect, Effect effectToShare, int effectAmount)
        {
            // Waits dealayToFeedbackAndMainVFX with VFX enabled, otherwise 0.5 s. VFX then spawn
            // on the source and on each target before the effect is added.
            yield return new WaitForSeconds(IsVFXEnabled() ? dealayToFeedbackAndMainVFX : 0.5f);
            PlayEffectActivationSFX();
            oneEffectOwner.GetComponent<UnitEffects>().IsEffectActive(this);
            SpawnVFX(GetVFXOwnerPosition(oneEffectOwner), 3);
            for (int i = 0; i < enemiesToApplyEffect.Count; i++)
            {
                SpawnSecondVFX(GetVFXOwnerPosition(enemiesToApplyEffect[i]), 3);
            }
            yield return new WaitForSeconds(IsVFXEnabled() ? delayToEffectSpread : 0.5f);
            for (int i = 0; i < enemiesToApplyEffect.Count; i++)
            {
                enemiesToApplyEffect[i].GetComponent<UnitEffects>().AddEffect(effectToShare, effectAmount, true, true, null, true);
            }
        }

        public void OneAstreaDefeatedTurnIntoBall(GameObject effectOwner, List<EffectInstance> activeEffectsListBeforeRemoval)
        {
            Debug.Log("-------OneAstreaDefeatedTurnIntoBall-------");
            if (!astreasChangingState.Contains(effectOwner))
            {
                astreasChangingState.Add(effectOwner);
                ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAstreaBallAction(OneAstreaDefeatedTurnIntoBallCoroutine(effectOwner, activeEffectsListBeforeRemoval));
                ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();    
            }
        }

        private IEnumerator OneAstreaDefeatedTurnIntoBallCoroutine(GameObject effectOwner, List<EffectInstance> activeEffectsListBeforeRemoval)
        {
            Debug.Log("----- OneAstreaDefeatedTurnIntoBallCoroutine -----");
            // Other enemies still fight, so this body becomes a ball instead of ending the phase.
            if (currentCorruptedAnimals.IsAnyEnemyActive())
            {
                Debug.Log("----- currentCorruptedAnimals.IsAnyEnemyActive() -----");
                solarRebirthAction.PopulateAstreaReturnPreviewEffects(effectOwner, activeEffectsListBeforeRemoval);
                CorruptedAnimalEffects corruptedAnimalEffects = effectOwner.GetComponent<CorruptedAnimalEffects>();
                // Existing effects are cleared with callbacks after their preview was recorded
                // from the list captured before removal.
                corruptedAnimalEffects.RemoveAllEffectsWithCallbacks();
                float animatedFillTime = 0.5f;
                corruptedAnimalEffects.ToggleHideCorruption(false);
                var corruptedAnimalCorruptionStats = effectOwner.GetComponent<CorruptedAnimalCorruptionStats>();
                corruptedAnimalCorruptionStats.SetInfinityCorruption(true);
                // Corruption is raised to 999 max and current, animated over 0.5 s, alongside
                // infinity corruption.
                corruptedAnimalCorruptionStats.ModifyMaxCorruption(999f, 999f, animatedFillTime, true);
                int difficultyLevelModifyEnemiesHighestIndex = astreaLevel.GetDifficultyLevelModifyEnemiesHighestIndex();
                // Over-corruption cap is the ball data's value at the highest enemy difficulty
                // index, plus the Cryptic Memento omen amount. For example, 10 + 2 gives 12,
                // filled from 0.
                int maxOverCorruption = astreaBallCorruptedAnimalData.GetMaxOverCorruption(difficultyLevelModifyEnemiesHighestIndex);
                maxOverCorruption += startBattleStartEndTurnOmensHandler.GetCrypticMementoOmenActionAmount();
                corruptedAnimalEffects.ToggleHideOverCorruption(false);
                corruptedAnimalCorruptionStats.ModifyMaxOverCorruptionAnimatedFill(0, maxOverCorruption, animatedFillTime);
                // An already over-corrupted body ignores its next over-corruption so the new cap
                // does not trigger at once.
                if (corruptedAnimalCorruptionStats.OverCorrupted)
                {
                    corruptedAnimalCorruptionStats.CorruptedAnimalOverCorruption.IgnoreNextOverCorruption();
                }
                
                CorruptedAnimalInitializer corruptedAnimalInitializer = effectOwner.GetComponent<CorruptedAnimalInitializer>();
                corruptedAnimalInitializer.CorruptedAnimalOverCorruption.Initialize(astreaBallCorruptedAnimalData);
                corruptedAnimalInitializer.InitializeTooltipNameInstance(astreaBallCorruptedAnimalData);
                effectOwner.GetComponent<CorruptedAnimalSpriteControl>().SetCorruptedAnimalData(astreaBallCorruptedAnimalData);
                effectOwner.GetComponent<UnitsDiceActivation>().StoreDice();
                yield return new WaitForSeconds(0.2f);
                corruptedAnimalEffects.Initialize(astreaBallCorruptedAnimalData, false);
                yield return new WaitForSeconds(0.2f);
                // Removing the owner lets it go through the transition again if defeated again
                // later.
                astreasChangingState.Remove(effectOwner);
            }
            else
            {
                Debug.Log("----- currentCorruptedAnimals NO ENEMY ACTIVE-----");
                effectOwner.GetComponent<UnitsDiceActivation>().StoreDice();
                // A count above 1 means another body is also mid-transition. A lone body always
                // enters the second phase; with two at once, the first sets the flag and enters,
                // and the second sees the flag and skips.
                bool thereAreAStreasChangingState = astreasChangingState.Count > 1;
                bool shouldEnterStateTwo = false;
                if (!thereAreAStreasChangingState)
                {
                    shouldEnterStateTwo = true;
                }
                else if (!moreThanOnceAstreaDefeatedFirstAstreaAlreadyCalledGoToSecondPhase)
                {
                    shouldEnterStateTwo = true;
                    moreThanOnceAstreaDefeatedFirstAstreaAlreadyCalledGoToSecondPhase = true;
                }
                
                if (shouldEnterStateTwo)
                {
                    // Queued as an after action, following the current queue.
                    ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAfterAction(GoToSecondPhaseCoroutine());
                }
            }
        }

        private IEnumerator GoToSecondPhaseCoroutine()
        {
            // Second-phase order: flag the first phase as defeated, unlock the achievement, and
            // wait. Then stop the BGM, switch every snapshotted body to ball data with a looping
            // attack animation, start the wobbling loop, wait again, and finally run the
            // end-of-battle initialize.
            ReferenceSingleton<GameStateManager>.Instance.EndPlayerTurnState.AstreaFirstPhaseDefeated();
            stelllarHasteAchievementData.Unlock(true);
            yield return new WaitForSeconds(delayToBouncingAnimation);
            OnStopBattleBGM.Raise();
            for (int i = 0; i < corruptedAnimalObjects.Count; i++)
            {
                var corruptedAnimalSpriteControl = corruptedAnimalObjects[i].GetComponent<CorruptedAnimalSpriteControl>();
                corruptedAnimalSpriteControl.SetCorruptedAnimalData(AstreaBallCorruptedAnimalData);
                corruptedAnimalSpriteControl.PlayAnimationForcedCoroutine(ReferenceSingleton<CoroutineHandler>.Instance, AnimationType.Attack, AnimationChangeType.StayInTheNewAnimationLooping);
            }
            
            ReferenceSingleton<SFXHandler>.Instance.PlayLoopableSFX(ref LoopableEventInstance, wobblingSFX);
            yield return new WaitForSeconds(delayToEndOfBattleInitialize);
            ReferenceSingleton<BattleHandler>.Instance.EndOfBattleInitialize();
            // Hearts are recovered unless the difficulty level forbids it.
            if (!astreaLevel.IsDontRecoverHeartsDifficultyLevelActive())
            {
                OnRecoverAllHearts.Raise();
            }
            SetForcedCurrentBattleCorruptedAnimalsToAstreaSecondPhase();

            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
        }

        /// <summary>
        /// Forces the stored second-phase package as the battle's current corrupted animals.
        /// </summary>
        public void SetForcedCurrentBattleCorruptedAnimalsToAstreaSecondPhase()
        {
            ReferenceSingleton<BattleHandler>.Instance.SetForcedCurrentBattleCorruptedAnimals(astreaSecondPhasePackage);
        }
    }
}
