/*
 * Plays the opening cutscene of the first Astrea battle, in which the center body splits into left
 * and right bodies, and then starts the battle. AstreaSplittingAnimation must be run as a
 * coroutine. It reads the spawned objects from currentCorruptedAnimals and their data from
 * currentBattleCorruptedAnimals, and both must list entries in the same order, with index 1 as the
 * center. It steps through timed waits: a delayed SFX, a screen shake and burst VFX, a shake of
 * the center, the outer bodies sliding out, a shake of all bodies and more bursts. It then
 * activates the bodies, sets up the outer ones, and starts the battle and its music. The shakes
 * and slides run on the shared CoroutineHandler singleton, so the waits here only pace them and
 * must match their durations.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FMODUnity;
using GalreNia;

namespace Astrea
{
    [CreateAssetMenu(fileName = "AstreaFirstPhaseSplittingHandler", menuName = "Data/Battle/AstreaFirstPhaseSplittingHandler", order = 0)]
    public class AstreaFirstPhaseSplittingHandler : ScriptableObject
    {
        #region Fields
        /// <summary>
        /// Seconds from the start of the coroutine until the start-of-battle SFX plays. It runs on
        /// its own timer, so it does not hold up the sequence.
        /// </summary>
        [SerializeField] float delayToStartSFX = 0.6f;
        [SerializeField] float delayToFirstScreenShakeAndVFX = 0.8f;
        /// <summary>
        /// Extra wait after the first screen shake and burst. It is skipped when both screen shake
        /// and VFX are turned off.
        /// </summary>
        [SerializeField] float delayToFirstShake = 0.8f;

        [Header("Events")]
        [SerializeField] GalreNia.Events.FloatFloatEvent OnScreenShake = default;
        [SerializeField] GalreNia.Events.VoidEvent OnPlayBattleBGM = default;

        [Header("Second Phase Animation")]
        [SerializeField] float firstShakeDuration;
        [SerializeField] float firstShakePower;
        [SerializeField] float astreaSplittingDuration;
        [SerializeField] AnimationCurve astreaSplittingCurve;
        [SerializeField] float secondShakeDuration;
        [SerializeField] float secondShakePower;
        /// <summary>
        /// Wait before the battle is initialized. It is also skipped when screen shake and VFX are
        /// both off.
        /// </summary>
        [SerializeField] float delayToInitializeBattle = 3;
        [SerializeField] float screenShakeDuration;
        [SerializeField] float screenShakePower;

        // ========== [VFX] ========== //
        [Header("VFX")]
        [SerializeField] GameObject astreaChargingVFX = default;
        [SerializeField] GameObject astreaBurstingVFX = default;


        [Header("Assets")]
        [SerializeField] CurrentCorruptedAnimals currentCorruptedAnimals = default;
        [SerializeField] BattleCorruptedAnimals currentBattleCorruptedAnimals = default;
        [SerializeField] SaveSystem saveSystem = default;
        #endregion

        // ========== [Sound Effects] ========== //
        [Header("SFX")]
        [SerializeField] EventReference astreaFirstPhaseStartOfBattleSFX = default;


        




        public IEnumerator AstreaSplittingAnimation()
        {
            Debug.Log("AstreaSplittingAnimation Started");
            // ========== [Starting Effects] ========== //
            List<GameObject> activeCorruptedAnimals = currentCorruptedAnimals.activeCorruptedAnimals;
            // Index 1 is taken as the center body, so the list needs at least two entries. The
            // later loops treat every other index as an outer body.
            SpriteControl centerAstreaSpriteControl = activeCorruptedAnimals[1].GetComponent<SpriteControl>();

            InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance, delayToStartSFX, () =>
            {
                ReferenceSingleton<SFXHandler>.Instance.PlaySFX(astreaFirstPhaseStartOfBattleSFX);
            });

            yield return new WaitForSeconds(delayToFirstScreenShakeAndVFX);
            Debug.Log("AstreaSplittingAnimation Screenshake");
            // The saved screen-shake setting does not gate the event raised below. Together with
            // the VFX setting, it only decides whether the follow-up delays are waited.
            bool screenShakeEnabled = saveSystem.LoadScreenShake();
            OnScreenShake.Raise(screenShakePower, screenShakeDuration);

            bool vfxEnabled = ReferenceSingleton<VFXHandler>.Instance.IsVFXEnabled();
            if (vfxEnabled)
            {
                GameObject astreaBurstingVFXInstantiate = Instantiate(astreaBurstingVFX);
                astreaBurstingVFXInstantiate.transform.position = centerAstreaSpriteControl.transform.position;
                // Each VFX instance is destroyed five seconds after it is spawned.
                Destroy(astreaBurstingVFXInstantiate, 5);
            }
            if (screenShakeEnabled || vfxEnabled)
            {
                yield return new WaitForSeconds(delayToFirstShake);
            }

            Debug.Log("AstreaSplittingAnimation delayToFirstShake");
            // ========== [Starting Animation] ========== //
            Transform centerAnimatableSkeletonParent = centerAstreaSpriteControl.AnimationSkeletonTransform;
            // Shakes only the animation skeleton parent, so the SkeletonTransform position that is
            // moved later is left alone. The shake is not awaited here; the wait for
            // firstShakeDuration below paces it.
            CoroutineUtility.ShakeRoutine(ReferenceSingleton<CoroutineHandler>.Instance, centerAnimatableSkeletonParent, firstShakeDuration, firstShakePower);

            if (vfxEnabled)
            {
                GameObject astreaChargingVFXInstantiate = Instantiate(astreaChargingVFX);
                astreaChargingVFXInstantiate.transform.position = centerAstreaSpriteControl.transform.position;
                Destroy(astreaChargingVFXInstantiate, 5);
            }


            yield return new WaitForSeconds(firstShakeDuration);
            Debug.Log("AstreaSplittingAnimation firstShakeDuration");

            // ========== [Astrea Positons] ========== //
            CorruptedAnimalInitializer leftCorruptedAnimalInitializer = activeCorruptedAnimals.First().GetComponent<CorruptedAnimalInitializer>();
            // The first and last spawned objects get the sprite data of the first and last battle
            // entries, so their sprites are set up before they slide out.
            leftCorruptedAnimalInitializer.CorruptedAnimalSpriteControlInitialize(currentBattleCorruptedAnimals.CorruptedAnimals.First());

            CorruptedAnimalInitializer rightCorruptedAnimalInitializer = activeCorruptedAnimals.Last().GetComponent<CorruptedAnimalInitializer>();
            rightCorruptedAnimalInitializer.CorruptedAnimalSpriteControlInitialize(currentBattleCorruptedAnimals.CorruptedAnimals.Last());

            Transform centerSkeletonTransform = centerAstreaSpriteControl.SkeletonTransform;
            // Both outer skeletons are placed on the center skeleton, which is where the slide
            // below starts.
            leftCorruptedAnimalInitializer.GetComponent<SpriteControl>().SkeletonTransform.position = centerSkeletonTransform.position;
            rightCorruptedAnimalInitializer.GetComponent<SpriteControl>().SkeletonTransform.position = centerSkeletonTransform.position;

            for (int i = 0; i < activeCorruptedAnimals.Count; i++)
            {
                if (i != 1)
                {
                    // The slide ends at the object's own transform position while only its
                    // skeleton child moves. The lambda captures locals declared inside the loop,
                    // so each body keeps its own start and end.
                    Vector3 finalPosition = activeCorruptedAnimals[i].transform.position;
                    Transform skeletonTransform = activeCorruptedAnimals[i].GetComponent<SpriteControl>().SkeletonTransform;
                    Vector3 startPosition = skeletonTransform.transform.position;
                    ReferenceSingleton<CoroutineHandler>.Instance.Run(CoroutineUtility.CurveRoutine(astreaSplittingDuration, astreaSplittingCurve, (t, v) =>
                    {
                        // The curve value v is the lerp factor. With v = 0.5 the skeleton sits
                        // halfway between the center and its slot, and a curve value above 1 moves
                        // it past the slot.
                        skeletonTransform.transform.position = Vector3.Lerp(startPosition, finalPosition, v);
                    }));
                }
            }
            // Waits for the slides, which run on the CoroutineHandler, to finish before the second
            // shake starts.
            yield return new WaitForSeconds(astreaSplittingDuration);
            Debug.Log("AstreaSplittingAnimation astreaSplittingDuration");
            for (int i = 0; i < activeCorruptedAnimals.Count; i++)
            {

                // ========== [Ending Animation] ========== //
                Transform activeCorruptedAnimalsSkeletonParent = activeCorruptedAnimals[i].GetComponent<SpriteControl>().AnimationSkeletonTransform;
                CoroutineUtility.ShakeRoutine(ReferenceSingleton<CoroutineHandler>.Instance, activeCorruptedAnimalsSkeletonParent, secondShakeDuration, secondShakePower);

            }
            yield return new WaitForSeconds(secondShakeDuration);
            Debug.Log("AstreaSplittingAnimation secondShakeDuration");
            for (int i = 0; i < activeCorruptedAnimals.Count; i++)
            {
                if (vfxEnabled)
                {
                    GameObject astreaBurstingVFXInstantiate = Instantiate(astreaBurstingVFX);
                    astreaBurstingVFXInstantiate.transform.position = activeCorruptedAnimals[i].transform.position;
                    Destroy(astreaBurstingVFXInstantiate, 5);
                }

            }
            // Second screen shake, using the same power and duration as the first.
            OnScreenShake.Raise(screenShakePower, screenShakeDuration);
            if (screenShakeEnabled || vfxEnabled)
            {
                yield return new WaitForSeconds(delayToInitializeBattle);
            }

            Debug.Log("AstreaSplittingAnimation delayToInitializeBattle");
            // ========== [End of Animation Initialize Battle] ========== //
            for (int i = 0; i < activeCorruptedAnimals.Count; i++)
            {
                // Every object is activated, but only the outer ones are initialized here, each
                // with the battle entry at its own index. The center is not reinitialized.
                activeCorruptedAnimals[i].SetActive(true);
                if (i != 1)
                {
                    activeCorruptedAnimals[i].GetComponent<CorruptedAnimalInitializer>().Initialize(currentBattleCorruptedAnimals.CorruptedAnimals[i], true, true);
                }
            }

            // ========== [Initialize Battle] ========== //
            ReferenceSingleton<GameStateManager>.Instance.InitializeBattle();

            // ========== [BGM] ========== //
            OnPlayBattleBGM.Raise();

        }
    }
}
