/*
 * Queues one unit's effect popups and plays them one at a time. Enqueue methods append closures to
 * feedbacksActionList and start FeedbacksCoroutine on the shared CoroutineHandler when none is
 * running. The coroutine waits six frames, invokes each queued action 0.6 seconds apart, then
 * clears the list. For a gain popup the sound plays either at enqueue time or when the popup
 * spawns, not both. The queue can also be drained later through the GameStateManager actions
 * queue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FMODUnity;
using GalreNia;

namespace Astrea
{
    public class UnitFeedbackHandler : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField] private GameObject effectFeedbackPrefab;
        [SerializeField] private UnitEffects unitEffects;

        [Header("SFX")]
        [SerializeField] private EventReference effectsSFX;

        /// <summary>
        /// Gap between queued popups; also used by GetTotalTimeEffectFeedbacksAnimation for its
        /// estimate.
        /// </summary>
        private float timeBetweenFeedbacks = 0.6f;
        private List<Action> feedbacksActionList = new();
        private Coroutine spawnFeedbackCoroutine;
        /// <summary>
        /// Set for the whole run of FeedbacksCoroutine, including runs started by
        /// QueuedFeedbacksCoroutine, which never assign spawnFeedbackCoroutine; both guards must be
        /// clear before a new run starts.
        /// </summary>
        private bool spawnFeedbackCoroutineRunning;
        public Coroutine SpawnFeedbackCoroutine => spawnFeedbackCoroutine;

        public void EnqueueEffectFeedbackAndPlay(
    Effect effect, int amount = 0, bool gainingEffectVFXAndSFX = false, bool playInstantSFX = false
            )
        {
            // Playing the sound now makes SpawnEffectFeedback skip it later, because the same
            // playInstantSFX value is captured in the closure.
            if (playInstantSFX)
            {
                PlayGainEffectSFX(effect, amount, gainingEffectVFXAndSFX);
            }

            feedbacksActionList.Add(() => SpawnEffectFeedback(effect, amount, gainingEffectVFXAndSFX, playInstantSFX));
            StartFeedbacksCoroutine();
        }

        /// <summary>
        /// Does not start the coroutine, so this action waits until something else drains the
        /// queue. When it runs, it spawns the popup, blinks the sprite and adds the effect with
        /// feedback off, so the add itself queues no further gain popup.
        /// </summary>
        public void AddFeedbackAndEnqueueEffectFeedback(Effect effect, int amount, bool gainingEffectVFXAndSFX = true)
        {
            feedbacksActionList.Add(
                () =>
                {
                    SpawnEffectFeedback(effect, amount, gainingEffectVFXAndSFX, false);
                    // SpriteControl must be on the same GameObject as this handler.
                    GetComponent<SpriteControl>().PlayVisualEffect(VisualEffectType.Blink);
                    unitEffects.AddEffect(effect, amount, false);
                }
            );
        }

        /// <summary>
        /// Spawns the popup immediately, outside the queue's timing, and never plays a gain sound
        /// because gainingEffectVFXAndSFX is false.
        /// </summary>
        public void PlayFeedbackNotEnqueuing(Effect effect)
        {
            SpawnEffectFeedback(effect, 0, false, false);
        }

        private void SpawnEffectFeedback(Effect effect, int amount, bool gainingEffectVFXAndSFX, bool playInstantSFX)
        {
            if (!playInstantSFX)
            {
                PlayGainEffectSFX(effect, amount, gainingEffectVFXAndSFX);
            }

            OmenEffectFeedback effectFeedbackInstance = ReferenceSingleton<PoolHandler>.Instance.GetObject(effectFeedbackPrefab.name).GetComponent<OmenEffectFeedback>();
            effectFeedbackInstance.PlayEffectFeedback(effect, amount, transform.position);
        }

        /// <summary>
        /// Skips the sound when gaining is false or the effect disables it. Otherwise it plays the
        /// effect's own sound when enabled and its VFX is on, and falls back to the generic
        /// effectsSFX.
        /// </summary>
        private void PlayGainEffectSFX(Effect effect, int amount, bool gainingEffectVFXAndSFX)
        {
            if (!gainingEffectVFXAndSFX)
            {
                return;
            }

            if (effect.DisableGainEffectSFX)
            {
                return;
            }

            if (effect.EnableGainEffectSFX && effect.IsVFXEnabled())
            {
                effect.PlayGainEffectSFX();
            }
            else
            {
                ReferenceSingleton<SFXHandler>.Instance.PlaySFX(effectsSFX);
            }
        }

        public void EnqueueRemoveEffectFeedbackAndPlay(Effect effect, int amount)
        {
            feedbacksActionList.Add(() => SpawnRemoveEffectFeedback(effect, amount));
            StartFeedbacksCoroutine();
        }

        private void SpawnRemoveEffectFeedback(Effect effect, int amount)
        {
            OmenEffectFeedback effectFeedbackInstance = ReferenceSingleton<PoolHandler>.Instance.GetObject(effectFeedbackPrefab.name).GetComponent<OmenEffectFeedback>();
            effectFeedbackInstance.PlayRemoveEffectFeedback(effect, transform.position);
        }

        public void EnqueueIncreaseDecreaseEffectFeedbackAndPlay(Effect effect, int amount, bool gainingEffectVFXAndSFX)
        {
            // The sound plays at enqueue time only for increases; decreases and zero amounts stay
            // silent.
            if (amount > 0)
            {
                PlayGainEffectSFX(effect, amount, gainingEffectVFXAndSFX);
            }

            feedbacksActionList.Add(() => SpawnIncreaseDecreaseEffectFeedback(effect, amount, gainingEffectVFXAndSFX));
            StartFeedbacksCoroutine();
        }

        private void SpawnIncreaseDecreaseEffectFeedback(Effect effect, int amount, bool gainingEffectVFXAndSFX)
        {
            OmenEffectFeedback effectFeedbackInstance = ReferenceSingleton<PoolHandler>.Instance.GetObject(effectFeedbackPrefab.name).GetComponent<OmenEffectFeedback>();
            effectFeedbackInstance.PlayIncreaseDecreaseEffectFeedback(effect, transform.position, amount);
        }

        public void EnqueueOmenFeedbackAndPlay(Action feedbackAction)
        {
            feedbacksActionList.Add(feedbackAction);
            StartFeedbacksCoroutine();
        }

        /// <summary>
        /// Example: 3 queued actions give 0.6 * 3 + 0.1 = 1.9 seconds; an empty queue gives 0.
        /// </summary>
        public float GetTotalTimeEffectFeedbacksAnimation()
        {
            if (feedbacksActionList.Count == 0)
            {
                return 0;
            }

            return (timeBetweenFeedbacks * feedbacksActionList.Count) + 0.1f;
        }

        public IEnumerator FeedbacksCoroutine()
        {
            spawnFeedbackCoroutineRunning = true;
            int framesToWait = 6;

            for (int i = 0; i < framesToWait; i++)
            {
                yield return new WaitForEndOfFrame();
            }

            // Count is re-read on each pass, so actions enqueued while the coroutine runs are
            // played in the same run before the list is cleared.
            for (int i = 0; i < feedbacksActionList.Count; i++)
            {
                feedbacksActionList[i].Invoke();
                yield return new WaitForSeconds(timeBetweenFeedbacks);
            }

            // Clearing only after the loop means nothing is lost even when actions were added
            // mid-run.
            feedbacksActionList.Clear();

            spawnFeedbackCoroutine = null;
            spawnFeedbackCoroutineRunning = false;
        }

        private void StartFeedbacksCoroutine()
        {
            if (spawnFeedbackCoroutine == null && !spawnFeedbackCoroutineRunning)
            {
                spawnFeedbackCoroutine = ReferenceSingleton<CoroutineHandler>.Instance.Run(FeedbacksCoroutine());
            }
        }

        /// <summary>
        /// Restarts draining when actions are waiting but no run is active, e.g. ones added by
        /// AddFeedbackAndEnqueueEffectFeedback.
        /// </summary>
        public void StartFeedbacksCoroutineIfAnyFeedbackOnQueue()
        {
            if (spawnFeedbackCoroutine == null && !spawnFeedbackCoroutineRunning)
            {
                if (feedbacksActionList.Count > 0)
                {
                    Debug.Log("!!!!!!!!!! INITIALIZE BATTLE STATE FAILED TO RUN ENEMY STARTING EFFECTS COROUTINE !!!!!!!!!!");
                    spawnFeedbackCoroutine = ReferenceSingleton<CoroutineHandler>.Instance.Run(FeedbacksCoroutine());
                }
            }
        }

        public void EnqueueStartFeedbacksCoroutineActionsQueueState()
        {
            // Runs the coroutine through the actions queue. It waits for one started by
            // StartFeedbacksCoroutine to finish first.
            ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(QueuedFeedbacksCoroutine());
        }

        private IEnumerator QueuedFeedbacksCoroutine()
        {
            // Polls each frame until the current run finishes, then runs FeedbacksCoroutine inline
            // so the actions queue waits for it to complete.
            while (spawnFeedbackCoroutineRunning)
            {
                yield return null;
            }

            yield return FeedbacksCoroutine();
        }

        public void ClearFeedbacksActionList()
        {
            feedbacksActionList.Clear();
        }
    }
}
