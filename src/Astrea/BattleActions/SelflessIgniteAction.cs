/*
 * Trigger-effect action that, for a positive amount, first applies an affliction of that amount to
 * the player. It then triggers the configured effect on the target.
 */
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "SelflessIgniteAction", menuName = "Data/Battle/Battle Actions/Sothis/SelflessIgnite Action")]
    public class SelflessIgniteAction : TriggerEffectAction
    {
        [Header("Selfless Ignite")]
        [SerializeField] private AfflictionDefaultEffectAction afflictionDefaultEffectAction;

        #region Getters / Setters

        public AfflictionDefaultEffectAction AfflictionDefaultEffectAction { get => afflictionDefaultEffectAction; }

        #endregion

        #region Battle

        public override void CastTargetAmount(GameObject target, int amount, GameObject source)
        {
            // Zero or negative amounts skip the self-affliction, but the trigger still runs.
            if (amount > 0)
            {
                afflictionDefaultEffectAction.CastTargetAmount(ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject, amount, source);
            }

            // Uses the base trigger, which blocks interaction and then returns to choose-action
            // state.
            DefaultCast(target, source);
        }

        #endregion
    }
}
