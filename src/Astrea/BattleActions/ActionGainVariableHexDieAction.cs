/*
 * Casts one configured battle action, then three frames later casts a hex action with the same
 * amount and source. A single cast therefore applies two effects in a fixed order.
 */
using GalreNia;
using UnityEngine;
using UnityEngine.Events;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "ActionGainVariableHexDieAction", menuName = "Data/Battle/Battle Actions/Tactical Actions/ActionGainVariableHexDie Action")]
    public class ActionGainVariableHexDieAction : BattleAction
    {
        [Header("Action Gain Variable Hex Die")]
        [SerializeField] private HexAction hexAction;
        [SerializeField] private BattleAction battleAction;

        #region Getters / Setters

        public HexAction HexAction { get => hexAction; }
        public BattleAction BattleAction { get => battleAction; }

        #endregion

        #region Battle
        public override void CastAmount(int amount, GameObject source)
        {
            battleAction.Cast(source);

            // The hex cast waits three frames on the shared coroutine handler, so everything the
            // first action does synchronously has already happened. The lambda captures the amount
            // and source given to this call.
            InvokeAlternatives.InvokeAfterMultipleFrames(ReferenceSingleton<CoroutineHandler>.Instance, 3, new UnityAction(() =>
            {
                hexAction.CastAmount(amount, source);
            }));
        }

        #endregion
    }
}
