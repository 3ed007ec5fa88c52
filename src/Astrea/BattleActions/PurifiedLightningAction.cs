/*
 * Purifies a target or a set of targets several times through purifyAction's XTime variants, from
 * coroutines enqueued on ActionsQueueState. The single-target coroutine has two timing modes. With
 * sequenceVFX it starts a separate VFX coroutine on CoroutineHandler that is not synced with the
 * hits. Otherwise it spawns VFX with each hit and places either vfxDelay before the purify or
 * DelayBetweenCorruptPurify after it. Both coroutines end with DeactivateSafeCriticalOmen,
 * matching the activation in SingleTargetCastDefault and AreaCastTargetAmount.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using NaughtyAttributes;
using Astrea.GameElements;
using GalreNia;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "PurifiedLightningAction", menuName = "Data/Battle/Battle Actions/Purification Actions/Purified Lightning Action")]
    public class PurifiedLightningAction : LightningAction
    {
        [Header("Action Specifics")]
        [SerializeField] private PurifyAction purifyAction;
        [SerializeField] private bool enableVFXDelay;

        /// <summary>
        /// In default mode with VFX enabled, this replaces the after-hit delay; in sequence mode it
        /// is waited once, after the VFX coroutine starts, whatever enableVFXDelay says.
        /// </summary>
        [SerializeField, ShowIf("enableVFXDelay")] private float vfxDelay;
        [SerializeField] private bool sequenceVFX = false;

        public PurifyAction PurifyAction { get => purifyAction; }
        public bool EnableVFXDelay { get => enableVFXDelay;}

        public override void CastTargetAmount(GameObject target, int timesAmount, GameObject source)
        {
            SingleTargetCastDefault(target, timesAmount, CorruptPurifyAmountWithModifier, source);
        }

        /// <summary>
        /// startAction runs before the first hit, onEachPurifyAction after every purify, and
        /// afterAllLightningsAction once after the loop, just before the omen is deactivated.
        /// </summary>
        public void SingleTargetCastDefault(GameObject target, int timesAmount, int purifyAmount, GameObject source, System.Action onEachPurifyAction = null, System.Action startAction = null, System.Action afterAllLightningsAction = null)
        {
            ActivateSafeCriticalOmen(source);

            GameStateManager gameStateManager = GameStateManager.Instance;

            gameStateManager.ActionsQueueState.EnqueueAction(SingleTargetCast(target, timesAmount, purifyAmount, source, onEachPurifyAction, startAction, afterAllLightningsAction));
            gameStateManager.SetState(gameStateManager.ActionsQueueState);
        }

        /// <summary>
        /// Does not activate the safe critical omen and passes no after-all callback, yet the
        /// coroutine still calls DeactivateSafeCriticalOmen at its end.
        /// </summary>
        public void SingleTargetCastDefaultBeforeMainActionCoroutine(GameObject target, int timesAmount, int purifyAmount, GameObject source, System.Action onEachPurifyAction, System.Action startAction)
        {
            GameStateManager gameStateManager = GameStateManager.Instance;

            gameStateManager.ActionsQueueState.EnqueueBeforeMainActionAction(
                SingleTargetCast(target, timesAmount, purifyAmount, source, onEachPurifyAction, startAction, null)
            );
            gameStateManager.SetState(gameStateManager.ActionsQueueState);
        }

        private IEnumerator SingleTargetCast(GameObject target, int timesAmount, int purifyAmount, GameObject source, System.Action onEachPurifyAction = null, System.Action startAction = null, System.Action afterAllLightningsAction = null)
        {
            // A start callback is followed by a full DelayBetweenCorruptPurify wait; without one,
            // the coroutine only waits for the end of the frame.
            if (startAction != null)
            {
                startAction();
                yield return new WaitForSeconds(DelayBetweenCorruptPurify);
            }
            else
            {
                yield return new WaitForEndOfFrame();
            }

            CheckCancelAutoOnDiceCastedOnRuneCasted(source);

            if (sequenceVFX == true)
            {
                if (IsVFXEnabled() == true)
                {
                    // Run is not yielded, so VFX and purifies proceed in parallel, offset by
                    // vfxDelay. Example: 3 hits, a 0.3 s delay and a 0.1 s vfxDelay give VFX at 0,
                    // 0.3 and 0.6 s and purifies at about 0.1, 0.4 and 0.7 s.
                    CoroutineHandler.Instance.Run(VFXCoroutine(timesAmount, target));
                    yield return new WaitForSeconds(vfxDelay);
                }

                for (int i = 0; i < timesAmount; ++i)
                {
                    purifyAction.CastTargetAmountXTime(target, purifyAmount, source);
                    onEachPurifyAction?.Invoke();

                    yield return new WaitForSeconds(DelayBetweenCorruptPurify);
                }
            }
            else
            {
                for (int i = 0; i < timesAmount; ++i)
                {
                    // SpawnVFX is called on every hit, while the SFX and the VFX delay depend on
                    // IsVFXEnabled.
                    SpawnVFX(GetVFXOwnerPosition(target), 3);
                    if (IsVFXEnabled() == true)
                    {
                        PlaySFX();
                    }
                    // When this is true, no DelayBetweenCorruptPurify wait occurs: 2 hits with
                    // vfxDelay 0.25 run as wait 0.25, purify, wait 0.25, purify.
                    bool usedVFXDelay = enableVFXDelay && IsVFXEnabled();

                    if (usedVFXDelay == true)
                    {
                        yield return new WaitForSeconds(vfxDelay);
                    }

                    purifyAction.CastTargetAmountXTime(target, purifyAmount, source);
                    onEachPurifyAction?.Invoke();

                    if (usedVFXDelay == false)
                    {
                        yield return new WaitForSeconds(DelayBetweenCorruptPurify);
                    }
                }
            }

            afterAllLightningsAction?.Invoke();
            DeactivateSafeCriticalOmen();
        }

        /// <summary>
        /// Plays VFX on each DelayBetweenCorruptPurify. This VFX is not synced
        /// with when purification is executed.
        /// </summary>
        private IEnumerator VFXCoroutine(int timesAmount, GameObject target)
        {
            for (int i = 0; i < timesAmount; ++i)
            {
                PlaySFX();
                SpawnVFX(GetVFXOwnerPosition(target), 4);

                yield return new WaitForSeconds(DelayBetweenCorruptPurify);
            }
        }

        public override void AreaCastTargetAmount(List<GameObject> targets, int timesAmount, GameObject source)
        {
            ActivateSafeCriticalOmen(source);

            GameStateManager gameStateManager = GameStateManager.Instance;

            gameStateManager.ActionsQueueState.EnqueueAction(MultipleTargetCast(targets, timesAmount, source));
            gameStateManager.SetState(gameStateManager.ActionsQueueState);
        }

        private IEnumerator MultipleTargetCast(List<GameObject> targets, int timesAmount, GameObject source)
        {
            yield return new WaitForEndOfFrame();

            CheckCancelAutoOnDiceCastedOnRuneCasted(source);

            // Each round spawns VFX on every target but plays SFX once, then purifies the whole
            // list with one area call at CorruptPurifyAmountWithModifier; timesAmount is the round
            // count.
            for (int i = 0; i < timesAmount; ++i)
            {
                for (int j = 0; j < targets.Count; ++j)
                {
                    SpawnVFX(GetVFXOwnerPosition(targets[j]), 3);
                }

                if (IsVFXEnabled() == true)
                {
                    PlaySFX();
                }
                purifyAction.AreaCastTargetAmountXTime(targets, CorruptPurifyAmountWithModifier, source);

                yield return new WaitForSeconds(DelayBetweenCorruptPurify);
            }

            DeactivateSafeCriticalOmen();
        }
    }
}
