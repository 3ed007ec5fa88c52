/*
 * Applies its effect and then activates a star ability, as one coroutine on the actions queue
 * state. After applying the effect it waits three end-of-frames, then runs the astrarium's
 * ActivateStarAbility, if an astrarium exists, and waits for it to finish. Castability comes from
 * the inherited star requirement check.
 */
using System.Collections;
using UnityEngine;
using NaughtyAttributes;
using GalreNia;
using Astrea.Orion.OrionAstrarium;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "MercifulConvergenceAction", menuName = "Data/Battle/Battle Actions/Orion/MercifulConvergence Action")]
    public class MercifulConvergenceAction : StarRequirementEffectAction
    {
        [Header("Star Requirement")]
        [SerializeField] private StarAbility starAbility;
        [SerializeField] private int karmicOrbActivationAmount = 1;

        public StarAbility StarAbility => starAbility;
        public int KarmicOrbActivationAmount => karmicOrbActivationAmount;

        public override void CastTargetAmount(GameObject target, int amount, GameObject source)
        {
            GameStateManager.Instance.ActionsQueueState.EnqueueAction(ApplyEffectAndActivateStarAbility(target, amount, source));
            // This queues the work instead of applying it at once.
            GameStateManager.Instance.SetState(GameStateManager.Instance.ActionsQueueState, false, false);
        }
        private IEnumerator ApplyEffectAndActivateStarAbility(GameObject target, int amount, GameObject source)
        {
            // Calls DefaultCast directly, so the base class's no-interaction and choose-action
            // switches are not used here.
            DefaultCast(target, amount, source, true, true);

            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();

            // Without an astrarium instance, the effect is still applied but no ability activates.
            if (ReferenceSingleton<OrionAstrarium>.Instance != null)
                yield return ReferenceSingleton<CoroutineHandler>.Instance.Run(ReferenceSingleton<OrionAstrarium>.Instance.ActivateStarAbility(karmicOrbActivationAmount, starAbility));
        }
    }
}
