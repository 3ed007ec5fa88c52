/*
 * Handles an enemy's over-corruption turn. Initialize picks the action for the current difficulty
 * and shows it on the action face. OverCorruptedCoroutine then waits for dialogue, plays the
 * pooled feedback, shakes and sound, and runs the attack animation whose callback activates the
 * action. ignoreNextOverCorruption lets one run be skipped; it is reset at the end of every run,
 * whichever branch ran.
 */
using GalreNia.Variables;
using UnityEngine;
using System.Collections;

namespace Astrea
{
    public class CorruptedAnimalOverCorruption : ZoomableInstance
    {
        [Header("OverCorruption Shake")]
        [SerializeField] private float shakeDuration;
        [SerializeField] private float shakePower;
        [SerializeField] private float corruptedAnimalShakePower;
        [Header("Components")]
        [SerializeField] private CorruptionStats corruptionStats; 
        [SerializeField] private GameObject corruptedAnimalGo;
        [SerializeField] private GameObject overCorruptedFeedbackPrefab;
        [SerializeField] private CorruptedAnimalSpriteControl corruptedAnimalSpriteControl;
        [SerializeField] private ActionFaceInstance2D actionFaceInstance2D;
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;
        [SerializeField] private MapHandler mapHandler;
        [SerializeField] private UnitDialogue unitDialogue;
        [SerializeField] private Transform overCorruptionGauge;
        [Header("Tooltip")]
        [SerializeField] private GameObjectReference actionDescriptionActionOwnerReference;
        [Header("SFX")]
        [SerializeField] private FMODUnity.EventReference genericOverCorruptSFX;
        [Header("Difficulty Level")]
        [SerializeField] private DifficultyLevels difficultyLevels;

        private OverCorruptionAction overCorruptionAction;
        private CorruptedAnimalData corruptedAnimalData;
        /// <summary>
        /// Set by IgnoreNextOverCorruption and cleared when any coroutine run finishes, so it
        /// suppresses at most one over-corruption.
        /// </summary>
        private bool ignoreNextOverCorruption;

        public void Initialize(CorruptedAnimalData corruptedAnimalData)
        {
            this.corruptedAnimalData = corruptedAnimalData;
            int highestDifficulyLevelModified = difficultyLevels.GetCurrentDifficultyLevelModifyEnemiesHighestIndex();
            // Clamped to the last action when the difficulty index exceeds the list. For example,
            // index 3 with two actions uses the second action.
            if (corruptedAnimalData.OverCorruptionActionList.Count > highestDifficulyLevelModified)
            {
                this.overCorruptionAction = corruptedAnimalData.OverCorruptionActionList[highestDifficulyLevelModified];
            }
            else
            {
                this.overCorruptionAction = corruptedAnimalData.OverCorruptionActionList.Last();
            }
            actionFaceInstance2D.Initialize(overCorruptionAction.BattleAction, overCorruptionAction.ValueText(overCorruptionAction.ActionAmount), false, CompendiumItemState.Discovered);
        }
        /// <summary>
        /// This overload does not set corruptedAnimalData, which the coroutine and
        /// PlayOverCorruptSFX still read.
        /// </summary>
        public void Initialize(OverCorruptionAction overCorruptionAction)
        {
            this.overCorruptionAction = overCorruptionAction;
            actionFaceInstance2D.Initialize(overCorruptionAction.BattleAction, overCorruptionAction.ValueText(overCorruptionAction.ActionAmount), false, CompendiumItemState.Discovered);
        }
            
        public override void  InitializeActionDescriptionPanel()
        {
            // Records the enemy GameObject as the owner before the description panel is built for
            // the action.
            actionDescriptionActionOwnerReference.Set(corruptedAnimalGo);
            actionDescriptionPanel.Initialize(overCorruptionAction);
        }

        public IEnumerator OverCorruptedCoroutine()
        {
             Debug.Log("OverCorruptedCoroutine: Start");
            
            // In a corruption-source battle with no source left, the coroutine only waits one
            // frame.
            if(mapHandler.CorruptionSourceBattle && currentCorruptedAnimals.GetCorruptionSource() == null)
            {
                Debug.Log("mapHandler.CorruptionSourceBattle && currentCorruptedAnimals.GetCorruptionSource() == null");
                yield return null;
            }
            else if (!corruptionStats.IsDefeated() && currentCorruptedAnimals.IsAnyEnemyActive() && !ignoreNextOverCorruption)
            {
                Debug.Log("corruptionStats.CurrentCorruption > 0");
                // Waits 2 seconds when an over-corruption dialogue line is shown, otherwise 1
                // second.
                if(unitDialogue.HasDialogueTypeShowDialogueBoxRandomDialogue(DialogueTypeEnum.OVERCORRUPTION, true, false))
                {
                    yield return new WaitForSeconds(2f);
                }                
                else
                {
                    yield return new WaitForSeconds(1f);
                }

                // The feedback object comes from the pool under the prefab's name and plays at the
                // enemy's position.
                ReferenceSingleton<PoolHandler>.Instance.GetObject(overCorruptedFeedbackPrefab.name).GetComponent<OverCorruptedFeedback>().
                PlayOverCorruptedFeedback(corruptedAnimalGo.transform.position);

                ShakeOverCorruptionAction();
                ShakeCorruptedAnimal();
                PlayOverCorruptSFX();
                Debug.Log("OverCorruptedCoroutine: Feedback");
                yield return new WaitForSeconds(1.1f);
                Debug.Log("OverCorruptedCoroutine: ActivateOvercorrupt");
                // Defaults to Attack. The simple custom type takes priority over the complex one
                // when both flags are set.
                AnimationType animationType = AnimationType.Attack;
                if(corruptedAnimalData.AnimationData)
                {
                    if(corruptedAnimalData.AnimationData.EnableCustomOverCorruptionAnimation)
                    {
                        animationType = corruptedAnimalData.AnimationData.OverCorruptionAnimationType;
                    }
                    else if(corruptedAnimalData.AnimationData.EnableCustomOverCorruptionAnimationComplex)
                    {
                        animationType = corruptedAnimalData.AnimationData.GetCustomOvercorruptAnimationType(corruptedAnimalSpriteControl, corruptedAnimalData.EnemySFXData);
                    }
                }
                
                // The action itself fires inside the callback that PlayAttackAnimation invokes.
                // The coroutine waits for the whole animation through the shared CoroutineHandler.
                yield return ReferenceSingleton<GalreNia.CoroutineHandler>.Instance.StartCoroutine(corruptedAnimalSpriteControl.PlayAttackAnimation(animationType, () => {overCorruptionAction.BattleAction.enemyActionLogic.
                ActivateAction(overCorruptionAction.BattleAction, overCorruptionAction.ActionAmount, corruptedAnimalGo);}, true));
                Debug.Log("OverCorruptedCoroutine: End");
            }
            else
            {
                Debug.Log("corruptionStats.CurrentCorruption <= 0: " + corruptionStats.CurrentCorruption);
            }
            ignoreNextOverCorruption = false;
        }

        private void ShakeCorruptedAnimal()
        {
            // Shakes the animation skeleton, not the root object, using the separate animal shake
            // power.
            CoroutineUtility.ShakeRoutine(this, corruptedAnimalSpriteControl.AnimationSkeletonTransform, shakeDuration, corruptedAnimalShakePower);
        }
        public void ShakeOverCorruptionAction()
        {
            CoroutineUtility.ShakeRoutine(this, transform, shakeDuration, shakePower);
        }

        public void ShakeOverCorruptionGauge()
        {
            CoroutineUtility.ShakeRoutine(this, overCorruptionGauge, shakeDuration, shakePower);
        }

        private void PlayOverCorruptSFX()
        {
            // Sound choice order: the configured OverCorrupt event, then the custom SFX data, then
            // the generic event. The generic event is also used when no SFX data exists.
            EnemySFXData enemySFXData = corruptedAnimalData.EnemySFXData;
            if (enemySFXData)
            {
                if (enemySFXData.EnableOverCorrupt)
                {
                    ReferenceSingleton<SFXHandler>.Instance.PlaySFX(enemySFXData.OverCorrupt);
                }
                else if (enemySFXData.EnableCustomOverCorrupt)
                {
                    enemySFXData.CustomEnemySFXData.PlayCustomOverCorruptionSFX();
                }
                else
                {
                    ReferenceSingleton<SFXHandler>.Instance.PlaySFX(genericOverCorruptSFX);
                }
            }
            else
            {
                ReferenceSingleton<SFXHandler>.Instance.PlaySFX(genericOverCorruptSFX);
            }
        }

        public void IgnoreNextOverCorruption()
        {
            ignoreNextOverCorruption = true;
        }
    }
}
