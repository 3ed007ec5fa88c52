/*
 * Applies a fixed relief amount to randomly picked active units, once for each count of
 * timesAmount, inside a queued coroutine. Targets are picked up front, so the VFX coroutine and
 * the relief loop walk the same list, each spacing steps by delayBetweenRelief.
 */
using Astrea.GameElements;
using GalreNia;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "SunnyFlaresAction", menuName = "Data/Battle/Battle Actions/Sothis/SunnyFlares Action")]
    public class SunnyFlaresAction : BattleAction
    {
        [Header("Effects")]
        [SerializeField] private ReliefDefaultEffectAction reliefDefaultEffectAction;
        [SerializeField] private int fixedRelief;
        [SerializeField] private CurrentActiveUnits currentActiveUnits;
        [SerializeField] private float delayBetweenRelief;

        [Header("VFX")]
        [SerializeField] private float vfxDelay;

        #region Getters / Setters

        public ReliefDefaultEffectAction ReliefDefaultEffectAction { get => reliefDefaultEffectAction; }
        /// <summary>
        /// The per-hit relief, the same for every pick regardless of the cast amount.
        /// </summary>
        public int FixedRelief { get => fixedRelief; }

        #endregion

        #region Battle

        public override void CastAmount(int timesAmount, GameObject source)
        {
            ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(DefaultCast(timesAmount, source));
            // Sets the queue state directly, so the coroutine just enqueued is processed.
            ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState, false, false);
        }

        private IEnumerator DefaultCast(int timesAmount, GameObject source)
        {
            List<GameObject> availableTargetsList = currentActiveUnits.GetCurrentActiveUnits();
            List<GameObject> targetsPickedList = new();
            // One pick per count. For example, timesAmount 3 gives three picks, while 0 or less
            // gives none, so the relief loop does nothing.
            for (int i = 0; i < timesAmount; i++)
            {
                targetsPickedList.Add(availableTargetsList.PickRandom(true));
            }

            yield return new WaitForEndOfFrame();
            if (IsVFXEnabled())
            {
                // The VFX coroutine runs separately on the coroutine handler. This coroutine waits
                // only vfxDelay before relief begins, so later VFX can still be spawning during
                // the relief loop.
                ReferenceSingleton<CoroutineHandler>.Instance.Run(VFXCoroutine(targetsPickedList));
                yield return new WaitForSeconds(vfxDelay);
            }

            for (int i = 0; i < targetsPickedList.Count; i++)
            {
                GameObject target = targetsPickedList[i];
                // Relief goes through ReliefDefaultEffectAction, so a player source adds one soul
                // heat per hit and can be doubled under bloody solstice.
                reliefDefaultEffectAction.CastTargetAmount(target, fixedRelief, source);
                // The same spacing as the VFX loop, so each hit lines up with its VFX after the
                // initial delay.
                yield return new WaitForSeconds(delayBetweenRelief);
            }
            
        }

        private IEnumerator VFXCoroutine(List<GameObject> targetsPickedList)
        {
            PlaySFX();
            for (int i = 0; i < targetsPickedList.Count; i++)
            {
                GameObject target = targetsPickedList[i];

                SpawnVFX(GetVFXOwnerPosition(target), 4);

                yield return new WaitForSeconds(delayBetweenRelief);
            }
        }

        #endregion
    }
}
