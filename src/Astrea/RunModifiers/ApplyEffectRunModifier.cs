/*
 * Makes one battle action fire as an omen at the start of every battle. Initialize queues a
 * callback on the run modifiers manager. When the manager runs that callback, it schedules the
 * omen through the shared coroutine handler, using the action face's action and value. The
 * description is built from the same action and value.
 */
using GalreNia;
using UnityEngine;

namespace Astrea.RunModifiers
{
    /// <summary>
    /// Apply effect run modifier.
    /// </summary>
    [CreateAssetMenu(fileName = "ApplyEffectRunModifier", menuName = "Data/RunModifiers/ApplyEffectRunModifier", order = 0)]
    public class ApplyEffectRunModifier : RunModifier
    {
        [SerializeField] private OmenLogic omenLogic = null;
        [SerializeField] private ActionFace actionFace = null;

        public override void Initialize()
        {
            ReferenceSingleton<RunModifiersManager>.Instance.StartOfBattleRunModifierActions.Add(() =>
            {
                CoroutineHandler coroutineHandler = ReferenceSingleton<CoroutineHandler>.Instance;
                // The omen is activated 0.6 seconds after the queued callback runs, timed through
                // the coroutine handler.
                InvokeAlternatives.Invoke(coroutineHandler, 0.6f, () =>
                {
                    omenLogic.ActivateOmen(actionFace.BattleAction, actionFace.ActionValue);
                });
            });
        }

        public override string GetLocalizedDescription()
        {
            return actionFace.BattleAction.GetActionDescription(actionFace.ActionValue);
        }
    }
}
