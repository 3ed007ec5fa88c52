/*
 * Raises OnLoseHeartAction, with optional VFX, SFX and delay. In astreasWrath mode the event fires
 * only while a corrupted enemy is still active, and the check waits for corruption to update. On
 * the VFX path that mode uses a dedicated lose-heart coroutine slot instead of the general queue;
 * otherwise it waits a number of frames.
 */
using GalreNia;
using GalreNia.Events;
using NaughtyAttributes;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "LoseHeartAction", menuName = "Data/Battle/Battle Actions/LoseHeart Action")]
    public class LoseHeartAction : BattleAction
    {
        [Header("Action Specifics")]
        [SerializeField]
        private VoidEvent OnLoseHeartAction;
        [SerializeField]
        private bool astreasWrath;
        [Header("VFX")]
        [SerializeField]
        private bool enableVFXDelay;
        [SerializeField, ShowIf("enableVFXDelay")]
        private float VFXDelay;

        public override void Cast(GameObject source)
        {
            if (IsVFXEnabled())
            {
                if(astreasWrath)
                {
                    GameStateManager.Instance.ActionsQueueState.SetPlayerLoseHeartCoroutine(VFXCoroutine(source));
                } else
                {
                    GameStateManager.Instance.ActionsQueueState.EnqueueAction(VFXCoroutine(source));
                }
                GameStateManager.Instance.SetActionsQueueState();
            }
            else
            {
                if (astreasWrath)
                {
                    // Waits one frame past FramesToWaitToUpdateCorruption so the enemy check sees
                    // corruption after it has updated; a setting of 2 waits 3 frames.
                    InvokeAlternatives.InvokeAfterMultipleFrames(CoroutineHandler.Instance, BattleHandler.Instance.FramesToWaitToUpdateCorruption + 1, () =>
                    {
                        if (AssetsReference.Instance.CurrentCorruptedAnimals.IsAnyEnemyActive())
                        {
                            OnLoseHeartAction.Raise();
                        }
                    });
                }
                else
                {
                    OnLoseHeartAction.Raise();
                }
            }
        }

        private IEnumerator VFXCoroutine(GameObject source)
        {
            // Exits before any SFX or VFX when no corrupted enemy is left, so nothing plays.
            if (astreasWrath && !AssetsReference.Instance.CurrentCorruptedAnimals.IsAnyEnemyActive())
            {
                yield break;
            }

            PlaySFX();
            SpawnVFX(GetVFXOwnerPosition(source), 5f);
            if(enableVFXDelay)
            {
                yield return new WaitForSeconds(VFXDelay);
            }
            OnLoseHeartAction.Raise();
            // The coroutine ends one end-of-frame wait after the event is raised.
            yield return new WaitForEndOfFrame();
        }
    }
}
