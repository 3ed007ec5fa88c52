/*
 * Copies a target's stacks of an effect onto every other active unit. The first tier spreads
 * either directly or after sound and VFX through the actions queue. The second tier casts a second
 * action with its own value. After a spread, the game returns to choose-action state.
 */
using System.Collections;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "SpreadEssenceAction", menuName = "Data/Battle/Battle Actions/Sothis/SpreadEssence Action")]
    public class SpreadEssenceAction : MultipleSoulHeatTierAction
    {
        [Header("Effects")]
        [SerializeField] private Effect effectToSpread;
        [SerializeField] private CurrentActiveUnits currentActiveUnits;

        [Header("VFX")]
        [SerializeField] private float vfxDelay;

        #region Battle

        public override bool CheckCondition(GameObject target, int actionValue)
        {
            // Example: with action value 2, soul heat 1 accepts any target, while soul heat 3
            // needs the effect active on the target.
            return GetSoulHeatAmountToUse(true) < actionValue || target.GetComponent<UnitEffects>().IsEffectActiveGetAmount(effectToSpread, false) > 0;
        }

        public override void CastTargetAmount(GameObject target, int amount, GameObject source)
        {
            CastMultipleSoulHeatTierFirstActionSoulHeatVariableAction(() =>
            {
                if (IsVFXEnabled())
                {
                    // When VFX is enabled, the spread waits behind the queued coroutine, which
                    // plays the VFX before copying.
                    ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(DefaultCastVFXDelay(target, amount, source));
                    ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
                }
                else
                {
                    // Without VFX, interaction is blocked before the spread; DefaultCast re-enters
                    // choose-action state at its end.
                    ReferenceSingleton<GameStateManager>.Instance.TryEnterNoInteractionState();
                    DefaultCast(target, amount, source);
                }
            }, 
            () =>
            {
                // Casts with secondActionValue rather than the incoming amount.
                secondBattleAction.CastTargetAmount(target, secondActionValue, source);
            },
            null,
            amount, source);
        }

        private IEnumerator DefaultCastVFXDelay(GameObject target, int amount, GameObject source)
        {
            PlaySFX();
            SpawnVFX(GetVFXOwnerPosition(target), 4);

            yield return new WaitForSeconds(vfxDelay);
            

            DefaultCast(target, amount, source);
        }

        private void DefaultCast(GameObject target, int amount, GameObject source)
        {
            // Every other unit receives this full amount. Example: 3 stacks on the target give 3
            // to each other active unit.
            int targetEssenceAmount = target.GetComponent<UnitEffects>().IsEffectActiveGetAmount(effectToSpread, true);
            if (targetEssenceAmount > 0)
            {
                // The active-units list is fetched again on each iteration and indexed from it.
                for (int i = 0; i < currentActiveUnits.GetCurrentActiveUnits().Count; i++)
                {
                    GameObject unit = currentActiveUnits.GetCurrentActiveUnits()[i];
                    // Skips the target, so it does not receive its own stacks.
                    if (unit != target)
                    {
                        unit.GetComponent<UnitEffects>().AddEffect(effectToSpread, targetEssenceAmount, true, true, null, true, -1);
                    }
                }
            }

            // Runs even when the target had no stacks, so every spread returns to choose-action
            // after three frames.
            ReferenceSingleton<GameStateManager>.Instance.TryEnterChooseActionState(WaitForFramesType.ThreeFrames);
        }

        #endregion
    }
}
