/*
 * Two-tier soul heat action. Area casts supply only the first-tier callback, which casts the
 * wrapped action on all targets, queued behind sound and VFX when effects are enabled.
 * Single-target casts supply only the second-tier callback, which casts the second action. The
 * dice logic shown is chosen by comparing the soul heat to use with the current action face value.
 */
using Astrea.GameElements;
using System.Collections;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "SolarLullabyAction", menuName = "Data/Battle/Battle Actions/Sothis/SolarLullaby Action")]
    public class SolarLullabyAction : MultipleSoulHeatTierAction
    {
        [Header("Solar Lullaby")]
        [SerializeField] private float vfxDelay;

        #region Battle

        protected override DiceActionLogic GetDiceActionLogic()
        {
            int soulHeatAmountToUse = GetSoulHeatAmountToUse(false);
            // Example: soul heat 4 against face value 3 returns this action's logic, while soul
            // heat 2 returns the second action's. With no current action instance, the second
            // action's logic is returned.
            if (ReferenceSingleton<BattleHandler>.Instance.CurrentActionInstance != null && soulHeatAmountToUse >= ReferenceSingleton<BattleHandler>.Instance.CurrentActionInstance.ActionFace.ActionValue)
            {
                return diceActionLogic;
            }
            else
            {
                return secondBattleAction.DiceActionLogic;
            }
        }

        public override void AreaCastTargetAmount(System.Collections.Generic.List<GameObject> targets, int amount, GameObject source)
        {
            CastMultipleSoulHeatTierFirstActionSoulHeatVariableAction(() =>
            {
                if (IsVFXEnabled())
                {
                    // When VFX is enabled, the return skips the direct cast; the queued coroutine
                    // casts after the VFX delay instead.
                    ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(SolarLullabyVFXCoroutine(targets, amount, source));
                    ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
                    return;
                }
                CastSolarLullaby(targets, amount, source);
            },
            null, null,
            amount, source);
        }

        public override void CastTargetAmount(GameObject target, int amount, GameObject source)
        {
            CastMultipleSoulHeatTierFirstActionSoulHeatVariableAction(null,
            () =>
            {
                // Casts with secondActionValue rather than the incoming amount.
                secondBattleAction.CastTargetAmount(target, secondActionValue, source);
            },
            null,
            amount, source);
        }

        private void CastSolarLullaby(System.Collections.Generic.List<GameObject> targets, int amount, GameObject source)
        {
            battleAction.AreaCastTargetAmount(targets, amount, source);
            // Runs after the area cast in both the direct path and the VFX path.
            CheckCancelAutoOnDiceCastedOnRuneCasted(source);
        }

        private IEnumerator SolarLullabyVFXCoroutine(System.Collections.Generic.List<GameObject> targets, int amount, GameObject source)
        {
            PlaySFX();
            SpawnVFX(5);

            // The cast starts only after vfxDelay seconds, so the VFX plays before the effects
            // apply.
            yield return new WaitForSeconds(vfxDelay);
            CastSolarLullaby(targets, amount, source);
        }

        #endregion
    }
}
