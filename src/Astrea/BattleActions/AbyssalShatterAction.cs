/*
 * Purifies a target by the cast amount and then makes the source lose a heart. When both the
 * global VFX switch and this asset's delay flag are on, the work goes into a coroutine on the
 * game's actions queue; otherwise it runs at once. The immediate path runs the heart loss three
 * frames after purifying. The queued path spawns effects, waits vfxDelay, purifies, then waits a
 * tenth of a second before the heart loss. Both paths purify before the heart loss and run the
 * auto-cancel check between them.
 */
namespace Astrea.BattleActions
{
    using NaughtyAttributes;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    [CreateAssetMenu(fileName = "AbyssalShatterAction", menuName = "Data/Battle/Battle Actions/Cellarius/AbyssalShatter Action")]
    /// <summary>
    /// Used by Cellarius
    /// Purifies the target without any wave condition
    /// And then loses a heart
    /// </summary>
    public class AbyssalShatterAction : BattleAction
    {
        [Header("Purify With Bad Effect Action")]
        [SerializeField] private PurifyAction purifyAction = default;
        [SerializeField] private LoseHeartAction loseHeartAction = default;

        [Header("VFX")]
        [SerializeField] private bool enableVFXDelay = default;
        [SerializeField, ShowIf("enableVFXDelay")] private float vfxDelay = default;

        public PurifyAction PurifyAction { get => this.purifyAction; }
        public LoseHeartAction LoseHeartAction { get => this.loseHeartAction; }

        public override void CastTargetAmount(
            GameObject target,
            int amount,
            GameObject source
        )
        {
            // Both conditions must hold for the queued path, and the early return keeps the
            // immediate path from also purifying.
            if (ReferenceSingleton<GalreNia.VFXHandler>.Instance.IsVFXEnabled() && enableVFXDelay)
            {
                ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(CastTargetAmountVFXDelay(target, amount, source));
                ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
                return;
            }
            this.purifyAction.CastTargetAmount(
                target,
                amount,
                source
            );

            this.CheckCancelAutoOnDiceCastedOnRuneCasted(source);

            // The heart loss goes through the shared coroutine handler three frames later, so it
            // runs after this method has returned rather than in the same frame as the purify.
            InvokeAlternatives.InvokeAfterMultipleFrames(
                ReferenceSingleton<GalreNia.CoroutineHandler>.Instance,
                3,
                () =>
                {
                    this.loseHeartAction.Cast(source);
                }
            );
        }
        private IEnumerator CastTargetAmountVFXDelay(GameObject target, int amount, GameObject source)
        {
            this.SpawnVFX(this.GetVFXOwnerPosition(target), 3);
            if (this.IsVFXEnabled())
            {
                this.PlaySFX();
            }


            this.SpawnSecondVFXOnPlayerPosition(3);

            // The inspector shows vfxDelay only when enableVFXDelay is set, and this coroutine
            // only runs when that flag is on.
            yield return new WaitForSeconds(this.vfxDelay);

            this.purifyAction.CastTargetAmount(
                target,
                amount,
                source
            );

            this.CheckCancelAutoOnDiceCastedOnRuneCasted(source);

            yield return new WaitForSeconds(0.1f);

            this.loseHeartAction.Cast(source);
        }
    }
}
