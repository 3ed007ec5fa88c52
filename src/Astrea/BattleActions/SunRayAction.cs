/*
 * A soul-heat-tier action whose cast runs inside the base class's tier handling and then casts its
 * inner battle action, either immediately or through a queued coroutine. The delayed path is taken
 * only when VFX are enabled globally and enableVFXDelay is set. In that path the coroutine spawns
 * VFX, plays SFX if enabled, waits vfxDelay seconds, then casts. Both paths end with the same
 * cancel-auto check on the source.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Astrea.GameElements;
using GalreNia;
using NaughtyAttributes;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "SunRayAction", menuName = "Data/Battle/Battle Actions/Sothis/SunRay Action")]
    public class SunRayAction : MultipleSoulHeatTierAction
    {
        [Header("VFX")]
        [SerializeField]
        private bool enableVFXDelay;
        [SerializeField, ShowIf("enableVFXDelay")]
        private float vfxDelay;

        protected override DiceActionLogic GetDiceActionLogic()
        {
            return diceActionLogic;
        }

        public override void CastTargetAmount(GameObject target, int amount, GameObject source)
        {
            CastMultipleSoulHeatTierAction(delegate
            {
                if (ReferenceSingleton<VFXHandler>.Instance.IsVFXEnabled() && enableVFXDelay)
                {
                    // The coroutine is enqueued before the state switch, so the cast runs later
                    // from the actions queue rather than inside this call.
                    ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(CastTargetAmountVFXDelay(target, amount, source));
                    ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
                }
                else
                {
                    battleAction.CastTargetAmount(target, amount, source);
                    CheckCancelAutoOnDiceCastedOnRuneCasted(source);
                }
            }, null, null, source);
        }

        private IEnumerator CastTargetAmountVFXDelay(GameObject target, int amount, GameObject source)
        {
            SpawnVFX(GetVFXOwnerPosition(target), 4f);
            if (IsVFXEnabled())
            {
                PlaySFX();
            }
            yield return new WaitForSeconds(vfxDelay);
            
            battleAction.CastTargetAmount(target, amount, source);
            CheckCancelAutoOnDiceCastedOnRuneCasted(source);
        }
    }
}
