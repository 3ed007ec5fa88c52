/*
 * Extends the astrium-gated action so that, after the wrapped action resolves, a star ability is
 * activated a set number of times through the astrarium before the auto-cancel check runs.
 */
using System.Collections;
using GalreNia;
using UnityEngine;
using Astrea.Orion;
using Astrea.Orion.OrionAstrarium;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "KarmicExchangeAction", menuName = "Data/Battle/Battle Actions/Orion/KarmicExchange Action")]
    public class KarmicExchangeAction : BattleActionWithMinimumAstriumAction
    {
        [SerializeField] private int karmicOrbActivationAmount = 1;
        [SerializeField] private StarAbility starAbility;
        public StarAbility StarAbility => starAbility;
        public int KarmicOrbActivationAmount => karmicOrbActivationAmount;

        /// <summary>
        /// Always goes through the actions queue, bypassing the base class's VFX-delay choice, so
        /// the wrapped cast and its effects happen before the orb activation.
        /// </summary>
        public override void CastTargetAmount(GameObject target, int amount, GameObject source)
        {
            //PRECISA DISSO NESSE BattleAction PORQUE O VFX DEVE SER SPAWNADO ANTES DA ATIVACAO DO KARMIC ORB
            ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(CastTargetAmountCoroutine(target, amount, source));
            ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState, false);
        }

        /// <summary>
        /// Passes true so the base skips its auto-cancel check; the check instead runs at the end,
        /// after the three frame waits and the star ability activation have finished.
        /// </summary>
        private IEnumerator CastTargetAmountCoroutine(GameObject target, int actionValue, GameObject source)
        {
            DefaultCastTargetAmount(target, actionValue, source, true);
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            // When no astrarium instance exists, activation is skipped and the coroutine goes
            // straight to the auto-cancel check.
            if (ReferenceSingleton<OrionAstrarium>.Instance != null)
                yield return ReferenceSingleton<CoroutineHandler>.Instance.Run(ReferenceSingleton<OrionAstrarium>.Instance.ActivateStarAbility(karmicOrbActivationAmount, starAbility));

            CheckCancelAutoOnDiceCastedOnRuneCasted(source);
        }
    }
}
