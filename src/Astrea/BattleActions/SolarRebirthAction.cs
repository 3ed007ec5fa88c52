/*
 * Turns a unit into the form described by astreaOneCorruptedAnimalData. Cast enqueues a coroutine
 * on the game state's actions queue. The coroutine swaps the sprite data, replaces all effects
 * with an OmniSoul effect plus a saved snapshot, and resets corruption limits from difficulty
 * data. The snapshot comes from PopulateAstreaReturnPreviewEffects, which must run for the same
 * source GameObject before the coroutine reaches its effect step, because the lookup result is
 * used without a null check. Snapshots are kept in a non-serialized list on this asset, one per
 * source object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "AstreaReturnAction", menuName = "Data/Battle/Battle Actions/Enemy/AstreaReturn Action")]
    public class SolarRebirthAction : BattleAction
    {
        [Header("Solar Rebirth")]
        [SerializeField]
        OmniSoulEffect omniSoulEffect;

        [SerializeField]
        CorruptedAnimalData astreaOneCorruptedAnimalData;

        [SerializeField]
        CurrentCorruptedAnimals currentCorruptedAnimals;

        [Header("Astrea Level")]
        [SerializeField]
        DifficultyLevel astreaLevel;

        [Header("Animation")]
        [SerializeField]
        float delayToSpawnVFXAndPlayAttackAnimation = .2f;

        [Header("Cryptic Memento Omen")]
        [SerializeField]
        StartBattleStartEndTurnOmensHandler startBattleStartEndTurnOmensHandler;

        /// <summary>
        /// Not serialized, so snapshots exist only in memory; every cast made with this asset
        /// shares this list.
        /// </summary>
        [System.NonSerialized]
        List<AstreaReturnPreviewEffects> astreaReturnPreviewEffectsList = new List<AstreaReturnPreviewEffects>();

        /// <summary>
        /// Takes the minimum of the starting corruption range at the highest difficulty index that
        /// modifies enemies. It then adds that minimum times the increase percentage, rounded up: a
        /// minimum of 30 with 0.25 gives 30 + ceil(7.5) = 38.
        /// </summary>
        public int GetAstreaOneStartingMaxCorruption() {
            int difficultyLevelIndex = astreaLevel.GetDifficultyLevelModifyEnemiesHighestIndex();
            int minCorruption = astreaOneCorruptedAnimalData.GetStartingCorruption(difficultyLevelIndex, -1).minValue;
            float percentageToIncrease = astreaLevel.GetDifficultyLevelIncreaseMaxCorruptionPercentage();
            return minCorruption + Mathf.CeilToInt(minCorruption * percentageToIncrease);
        }

        public void SetAstreaOneCorruptedAnimalData(CorruptedAnimalData astreaOneCorruptedAnimalData) {
            this.astreaOneCorruptedAnimalData = astreaOneCorruptedAnimalData;
        }

        /// <summary>
        /// Cast queues the work instead of running it, then switches the game state to the actions
        /// queue state.
        /// </summary>
        public override void Cast(GameObject source) {
            ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAstreaBallAction(AstreaReturnCoroutine(source));

            ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
        }

        IEnumerator AstreaReturnCoroutine(GameObject source) {
            yield return new WaitForSeconds(delayToSpawnVFXAndPlayAttackAnimation);
            // Spawns the VFX at the source's position with a store delay of 4.
            SpawnVFX(GetVFXOwnerPosition(source), 4);

            CorruptedAnimalSpriteControl corruptedAnimalSpriteControl = source.GetComponent<CorruptedAnimalSpriteControl>();
            corruptedAnimalSpriteControl.SetCorruptedAnimalData(astreaOneCorruptedAnimalData);

            corruptedAnimalSpriteControl.PlayAnimationForced(AnimationType.Attack, AnimationChangeType.ReturnToIdleAnimation);

            yield return new WaitForSeconds(.2f);

            UnitEffects unitEffects = source.GetComponent<UnitEffects>();

            // All effects are removed with callbacks first, then the OmniSoul effect and the
            // snapshotted effects are added to the cleared unit.
            unitEffects.RemoveAllEffectsWithCallbacks();
            unitEffects.AddEffect(omniSoulEffect, EffectsValues.NO_VALUE, true, true);
            // Throws if no snapshot exists for the source, since the lookup returns null in that
            // case.
            StartingEffect[] previousEffects = GetAstreaReturnPreviewEffects(source).previousEffects;
            for (int i = 0; i < previousEffects.Length; i++) {
                unitEffects.AddEffect(previousEffects[i].Effect, previousEffects[i].EffectAmount, true, true);
            }

            CorruptedAnimalCorruptionStats corruptedAnimalCorruptionStats = source.GetComponent<CorruptedAnimalCorruptionStats>();
            // Corruption is made finite again and the max is reset from
            // GetAstreaOneStartingMaxCorruption: with 38, the call passes 19 (integer half), 38
            // and 0.5f.
            corruptedAnimalCorruptionStats.SetInfinityCorruption(false);
            int startingSourceCorruption = GetAstreaOneStartingMaxCorruption();
            corruptedAnimalCorruptionStats.ModifyMaxCorruption(startingSourceCorruption / 2, startingSourceCorruption, 0.5f);
            int endingDifficultyIndex = astreaLevel.GetDifficultyLevelModifyEnemiesHighestIndex();
            int sourceMaxOverCorruption = astreaOneCorruptedAnimalData.GetMaxOverCorruption(endingDifficultyIndex);
            // The over-corruption cap is the data's value at the current difficulty index plus the
            // Cryptic Memento omen amount, applied as an exact new amount.
            sourceMaxOverCorruption += startBattleStartEndTurnOmensHandler.GetCrypticMementoOmenActionAmount();
            corruptedAnimalCorruptionStats.ModifyMaxOverCorruptionExactlyNewAmountAndZero(sourceMaxOverCorruption);

            CorruptedAnimalInitializer corruptedAnimalInitializer = source.GetComponent<CorruptedAnimalInitializer>();
            // Over-corruption and the tooltip name are reinitialized from the new form's data.
            corruptedAnimalInitializer.CorruptedAnimalOverCorruption.Initialize(astreaOneCorruptedAnimalData);
            corruptedAnimalInitializer.InitializeTooltipNameInstance(astreaOneCorruptedAnimalData);
            yield return new WaitForSeconds(.1f);
        }

        /// <summary>
        /// Linear search by GameObject; returns null when no snapshot was stored for it.
        /// </summary>
        AstreaReturnPreviewEffects GetAstreaReturnPreviewEffects(GameObject astreaGameObject) {
            for (int i = 0; i < astreaReturnPreviewEffectsList.Count; i++) {
                if (astreaReturnPreviewEffectsList[i].astreaGameObject == astreaGameObject) {
                    return astreaReturnPreviewEffectsList[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Replaces this object's snapshot. The old entry is removed first, which does nothing when
        /// there is none. If no remaining entry belongs to an active corrupted animal, the whole
        /// list is cleared, dropping entries for objects no longer in play. Effects and amounts are
        /// then copied into new StartingEffect values, so later changes to the passed list do not
        /// alter the snapshot.
        /// </summary>
        public void PopulateAstreaReturnPreviewEffects(GameObject astreaGameObject, List<EffectInstance> activeEffectsListBeforeRemoval) {
            astreaReturnPreviewEffectsList.Remove(GetAstreaReturnPreviewEffects(astreaGameObject));

            bool shouldClearList = true;
            for (int i = 0; i < currentCorruptedAnimals.activeCorruptedAnimals.Count; i++) {
                GameObject minion = currentCorruptedAnimals.activeCorruptedAnimals[i];
                for (int j = 0; j < astreaReturnPreviewEffectsList.Count; j++) {
                    if (minion == astreaReturnPreviewEffectsList[j].astreaGameObject) {
                        shouldClearList = false;
                    }
                }
            }

            if (shouldClearList) {
                astreaReturnPreviewEffectsList.Clear();
            }

            StartingEffect[] previousEffects = new StartingEffect[activeEffectsListBeforeRemoval.Count];

            for (int i = 0; i < activeEffectsListBeforeRemoval.Count; i++) {
                previousEffects[i] = new StartingEffect(activeEffectsListBeforeRemoval[i].Effect, activeEffectsListBeforeRemoval[i].EffectAmount);
                Debug.Log(activeEffectsListBeforeRemoval[i].Effect.name);
            }
            astreaReturnPreviewEffectsList.Add(new AstreaReturnPreviewEffects(previousEffects, astreaGameObject));

            // The logging below only reads back the entry just stored.
            Debug.Log("PopulateAstreaReturnPreviewEffects");
            AstreaReturnPreviewEffects astreaReturnPreviewEffects = GetAstreaReturnPreviewEffects(astreaGameObject);
            Debug.Log(astreaReturnPreviewEffects.previousEffects.Length);
            for (int i = 0; i < astreaReturnPreviewEffects.previousEffects.Length; i++) {
                Debug.Log(astreaReturnPreviewEffects.previousEffects[i].Effect.name);
            }
        }

        /// <summary>
        /// Pairs a snapshot with the GameObject it was taken from; entries are matched by that
        /// reference.
        /// </summary>
        public class AstreaReturnPreviewEffects
        {
            public StartingEffect[] previousEffects;
            public GameObject astreaGameObject;

            public AstreaReturnPreviewEffects(StartingEffect[] previousEffects, GameObject astreaGameObject) {
                this.previousEffects = previousEffects;
                this.astreaGameObject = astreaGameObject;
            }
        }
    }

}
