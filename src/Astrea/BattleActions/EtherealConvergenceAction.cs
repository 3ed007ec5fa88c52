/*
 * Raises the player's astrium to 9 by applying a configured effect action with the missing amount.
 * The amount is recomputed when the effect is actually applied. On the delayed VFX path, a change
 * during the wait is therefore reflected.
 */
using System.Collections;
using UnityEngine;
using Astrea.Orion.OrionAstrarium;
using NaughtyAttributes;
using GalreNia;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "EtherealConvergenceAction", menuName = "Data/Battle/Battle Actions/Orion/EtherealConvergence Action")]
    public class EtherealConvergenceAction : BattleAction
    {
        [Header("Sunken Curse")]
        [SerializeField] private DefaultEffectAction gainTickAction;
        [SerializeField] private StarRequirementAction starRequirementAction;
        [Header("VFX")]
        [SerializeField] private float vfxDelay;

        public override bool CheckConditionToBeCasted(int actionValue)
        {
            // Example: with 6 astrium this adds 3 and is castable. At 9 or more it yields 0 or
            // less and blocks the cast, even if the star requirement passes.
            return GetAstriumToAdd() > 0 && starRequirementAction.CheckConditionToBeCasted(actionValue);
        }
        public override void CastTarget(GameObject target, GameObject source)
        {
            // With VFX on, the whole cast is queued on the actions queue state, and the SFX, VFX
            // and delay happen before the gain.
            if (IsVFXEnabled())
            {
                GameStateManager.Instance.ActionsQueueState.EnqueueAction(VFXDelay(target, source));
                GameStateManager.Instance.SetActionsQueueState();
            }
            else
            {
                CheckCancelAutoOnDiceCastedOnRuneCasted(source);

                gainTickAction.CastTargetAmount(target, GetAstriumToAdd(), source);
            }
        }

        private IEnumerator VFXDelay(GameObject target, GameObject source)
        {
            PlaySFX();
            SpawnVFXOnPlayerPosition(3f);
            yield return new WaitForSeconds(vfxDelay);

            CheckCancelAutoOnDiceCastedOnRuneCasted(source);

            gainTickAction.CastTargetAmount(target, GetAstriumToAdd(), source);
        }

        private int GetAstriumToAdd()
        {
            int playerAstrium = BattleHandler.Instance.PlayerGameObject.GetComponent<PlayerEffects>().IsPlayerAstriumGetAmount(false);
            // Player astrium is always read from the player object, regardless of the target
            // passed to the cast.
            return 9 - playerAstrium;
        }
    }
}
