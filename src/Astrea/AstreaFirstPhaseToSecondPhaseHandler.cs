/*
 * Runs the sequence that follows a win in the first Astrea battle. It records score, the
 * achievement, map and player progress, saves them and resets the dice bag, all before any
 * animation plays. It then shakes the bodies held in omniSoulEffect, merges them into the center
 * one at index 1 and shakes them again. Finally it covers the screen with a prefab and hands over
 * to the second-phase battle. The shake and merge helpers run on the CoroutineHandler singleton
 * while this coroutine waits fixed times to pace them, so the waits must stay in step with the
 * configured durations.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FMODUnity;
using GalreNia;

namespace Astrea
{
    [CreateAssetMenuAttribute(fileName = "AstreaFirstPhaseToSecondPhaseHandler", menuName = "Data/Battle/AstreaFirstPhaseToSecondPhaseHandler", order = 0)]
    public class AstreaFirstPhaseToSecondPhaseHandler : ScriptableObject
    {
        #region Fields
        [SerializeField] float delayToFirstCollapsedAstreaShakes = 0.3f;
        /// <summary>
        /// Wait after the cover prefab before the purified event when VFX are on; the NonVFX field
        /// below is used when they are off.
        /// </summary>
        [SerializeField] float delayToStoreCollapsedAstrea = 3.5f;
        [SerializeField] float delayToStoreCollapsedAstreaNonVFX = 3.5f;
        [SerializeField] float delayToScreenShake = 0.8f;

        [Header("Assets")]
        // ========== [Assets] 
        [SerializeField] SaveSystem saveSystem = default;
        [SerializeField] PlayerData playerData = default;
        [SerializeField] MapHistory mapHistory = default;
        [SerializeField] OmniSoulEffect omniSoulEffect = default;

        [Header("Second Phase Node View")]
        [SerializeField] NodeViewData astreaSecondPhaseView = default;

        [Header("Events")]
        [SerializeField] GalreNia.Events.VoidEvent OnStoreAllCorruptedAnimalsPurified = default;
        [SerializeField] GalreNia.Events.VoidEvent OnChangeToAstreaSecondPhaseScenario = default;

        [Header("Second Phase Animation")]
        [SerializeField] float shakeDuration;
        [SerializeField] float shakePower;
        [SerializeField] float astreasMergeDuration;
        [SerializeField] AnimationCurve astreasMergeCurve;

        [Header("Astrea First Phase to Second Phase VFX")]
        [SerializeField] GameObject astreaFirstPhaseToSecondPhaseVFXPrefab = default;
        [SerializeField] GameObject astreaFirstPhaseToSecondPhaseNonVFXBlackPrefab = default;


        [Header("Score XP")]
        [SerializeField] PlayerScoreXPData playerScoreXPData = default;
        [Header("Achievement Data")]
        [SerializeField] AchievementData theGoddessAvatarAchievementData = default;
        #endregion

        [Header("SFX")]
        [SerializeField] EventReference mergingToSecondPhaseSFX = default;


        public IEnumerator AstreaFirstPhaseToSecondPhaseAnimation()
        {
            playerScoreXPData.AstreaFirstPhaseBattleWon();

            theGoddessAvatarAchievementData.Unlock(false);
            mapHistory.SetVisitedNode(555, 555, astreaSecondPhaseView.name);
            playerData.AstreaFirstPhaseDefeatedStartBattleOnAstreaSecondPhase = true;

            saveSystem.AstreaFirstPhaseBattleWonSave();
            saveSystem.SaveDiceInventoryCompanionOmenPlayerRun();
            // Waits for the dice bag reset to finish before the time scale and sounds are touched.
            yield return ReferenceSingleton<CoroutineHandler>.Instance.Run(ReferenceSingleton<GameStateManager>.Instance.EndOfBattleState.ResetPlayerDiceBag());
            ReferenceSingleton<GameplayHandler>.Instance.ResetTimeScale();
            // Stops the looping sound held by omniSoulEffect. The instance is passed by ref, so
            // the call can change the stored field.
            ReferenceSingleton<SFXHandler>.Instance.StopSFX(ref omniSoulEffect.LoopableEventInstance);

            // The merge SFX and its short lead-in wait only happen with VFX enabled; with VFX off
            // the shakes start at once.
            if (ReferenceSingleton<VFXHandler>.Instance.IsVFXEnabled()) {
                ReferenceSingleton<SFXHandler>.Instance.PlaySFX(mergingToSecondPhaseSFX);
                yield return new WaitForSeconds(delayToFirstCollapsedAstreaShakes);
            }
            // ========== [Starting Animation] ========== //
            for (int i = 0; i < omniSoulEffect.corruptedAnimalObjects.Count; i++)
            {
                Transform collapsedAnimalSkeletonParent = omniSoulEffect.corruptedAnimalObjects[i].GetComponent<SpriteControl>().AnimationSkeletonTransform;
                CoroutineUtility.ShakeRoutine(ReferenceSingleton<CoroutineHandler>.Instance, collapsedAnimalSkeletonParent, shakeDuration, shakePower);

            }

            // Waits 0.1 seconds less than the shake, so the merge starts just before the shake
            // ends. For shakeDuration 1 the merge begins at 0.9.
            yield return new WaitForSeconds(shakeDuration - 0.1f);

            // The center body's skeleton position is the shared end point. Every other body slides
            // from its current skeleton position to it along astreasMergeCurve.
            Vector3 finalPosition = omniSoulEffect.corruptedAnimalObjects[1].GetComponent<SpriteControl>().SkeletonTransform.position;
            for (int i = 0; i < omniSoulEffect.corruptedAnimalObjects.Count; i++)
            {
                if (i != 1)
                {
                    Transform skeletonTransform = omniSoulEffect.corruptedAnimalObjects[i].GetComponent<SpriteControl>().SkeletonTransform;
                    Vector3 startPosition = skeletonTransform.transform.position;
                    ReferenceSingleton<CoroutineHandler>.Instance.Run(CoroutineUtility.CurveRoutine(astreasMergeDuration, astreasMergeCurve, (t, v) =>
                    {
                        skeletonTransform.transform.position = Vector3.Lerp(startPosition, finalPosition, v);
                    }));
                }
            }
            yield return new WaitForSeconds(astreasMergeDuration);


            for (int i = 0; i < omniSoulEffect.corruptedAnimalObjects.Count; i++)
            {
                // ========== [Ending Animation] ========== //
                Transform collapsedAnimalSkeletonParent = omniSoulEffect.corruptedAnimalObjects[i].GetComponent<SpriteControl>().AnimationSkeletonTransform;
                CoroutineUtility.ShakeRoutine(ReferenceSingleton<CoroutineHandler>.Instance, collapsedAnimalSkeletonParent, shakeDuration, shakePower);

            }
            // Waits 0.2 seconds past the second shake so that it has finished before the cover
            // prefab appears.
            yield return new WaitForSeconds(shakeDuration + 0.2f);

            // ========== [VFX On] ========== //
            if (ReferenceSingleton<VFXHandler>.Instance.IsVFXEnabled())
            {
                // With VFX on, three copies of the VFX prefab are spawned; with VFX off, a single
                // black prefab is used instead. Every copy is destroyed after ten seconds.
                for (int i = 0; i < 3; i++)
                {
                    GameObject astreaDarknessClose = Instantiate(astreaFirstPhaseToSecondPhaseVFXPrefab);
                    Destroy(astreaDarknessClose, 10f);
                }
            }
            else
            {
                GameObject astreaDarknessClose = Instantiate(astreaFirstPhaseToSecondPhaseNonVFXBlackPrefab);
                Destroy(astreaDarknessClose, 10f);
            }

                if (ReferenceSingleton<VFXHandler>.Instance.IsVFXEnabled())
            {
                yield return new WaitForSeconds(delayToStoreCollapsedAstrea);
            }
            else
            {
                yield return new WaitForSeconds(delayToStoreCollapsedAstreaNonVFX);
            }


            // Raised once the cover delay has passed; the scenario change follows 0.26 seconds
            // later.
            OnStoreAllCorruptedAnimalsPurified.Raise();

            yield return new WaitForSeconds(0.26f);
            OnChangeToAstreaSecondPhaseScenario.Raise();

            // The second-phase enemies are picked before the delay, and the battle is initialized
            // only after delayToScreenShake.
            ReferenceSingleton<BattleHandler>.Instance.PickCorruptedAnimalsToBattle();
            yield return new WaitForSeconds(delayToScreenShake);


            ReferenceSingleton<BattleHandler>.Instance.InitializeBattle(false, false, true);
        }
    }
}
