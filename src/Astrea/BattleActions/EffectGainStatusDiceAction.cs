/*
 * Applies an effect, then schedules a hex-die action three frames later. amountAsStatusDiceAmount
 * decides which action gets the incoming amount. When set, the effect uses the fixed effectAmount
 * and the hex action uses the incoming amount. When clear, the effect gets the incoming amount and
 * the hex action is cast without one. An optional check skips the hex step when the player's dice
 * pool already holds a Hex die.
 */
using UnityEngine;
using GalreNia;
using NaughtyAttributes;

namespace Astrea.BattleActions 
{
    [CreateAssetMenu(fileName = "EffectGainStatusDiceAction", menuName = "Data/Battle/Battle Actions/Enchantment Actions/EffectGainStatusDice Action")]
    public class EffectGainStatusDiceAction : BattleAction
    {
        [Header("Purify Gain Hex Die Action")]
        [SerializeField] private HexAction hexAction;
        [SerializeField] private BattleAction effectAction;
        [SerializeField] private bool amountAsStatusDiceAmount;
        /// <summary>
        /// Example: with the flag set, effectAmount 2 and an incoming amount 1, the effect gets 2
        /// and the hex action gets 1.
        /// </summary>
        [SerializeField, ShowIf("amountAsStatusDiceAmount")] private int effectAmount;
        [SerializeField] private bool onlyAddIfNoHexDieOnDicePool; 

        public HexAction HexAction => hexAction;
        public BattleAction EffectAction => effectAction;
        public bool AmountAsStatusDiceAmount => amountAsStatusDiceAmount;
        public int EffectAmount => effectAmount;
        public bool OnlyAddIfNoHexDieOnDicePool => onlyAddIfNoHexDieOnDicePool;

        public override void AreaCastTargetAmount(System.Collections.Generic.List<GameObject> targets, int amount, GameObject source)
        {
            if (amountAsStatusDiceAmount)
            {
                effectAction.AreaCastTargetAmount(targets, effectAmount, source);

                // The effect is already applied before this check, so skipping only drops the hex
                // step. The pool is read now, not after the three-frame wait.
                if (onlyAddIfNoHexDieOnDicePool && ReferenceSingleton<PlayerDiceManager>.Instance.PlayerDiceHolder.GetDiceByTypeAmount(false)["Hex"] > 0)
                    return;

                // The hex cast is deferred three frames through the coroutine handler, so it runs
                // after the effect action's own three-frame choose-action wait has been requested.
                InvokeAlternatives.InvokeAfterMultipleFrames(ReferenceSingleton<CoroutineHandler>.Instance, 3, () =>
                {
                    hexAction.CastAmount(amount, source);
                });
            }
            else
            {
                effectAction.AreaCastTargetAmount(targets, amount, source);

                if (onlyAddIfNoHexDieOnDicePool && ReferenceSingleton<PlayerDiceManager>.Instance.PlayerDiceHolder.GetDiceByTypeAmount(false)["Hex"] > 0)
                    return;

                InvokeAlternatives.InvokeAfterMultipleFrames(ReferenceSingleton<CoroutineHandler>.Instance, 3, () =>
                {
                    // Without an amount override, the hex action is cast from the source alone.
                    hexAction.Cast(source);
                });
            }
        }
        public override void CastTargetAmount(GameObject target, int amount, GameObject source)
        {
            if (amountAsStatusDiceAmount)
            {
                effectAction.CastTargetAmount(target, effectAmount, source);

                if (onlyAddIfNoHexDieOnDicePool && ReferenceSingleton<PlayerDiceManager>.Instance.PlayerDiceHolder.GetDiceByTypeAmount(false)["Hex"] > 0)
                    return;

                InvokeAlternatives.InvokeAfterMultipleFrames(ReferenceSingleton<CoroutineHandler>.Instance, 3, () =>
                {
                    hexAction.CastAmount(amount, source);
                });
            }
            else
            {
                effectAction.CastTargetAmount(target, amount, source);

                if (onlyAddIfNoHexDieOnDicePool && ReferenceSingleton<PlayerDiceManager>.Instance.PlayerDiceHolder.GetDiceByTypeAmount(false)["Hex"] > 0)
                    return;

                InvokeAlternatives.InvokeAfterMultipleFrames(ReferenceSingleton<CoroutineHandler>.Instance, 3, () =>
                {
                    hexAction.Cast(source);
                });
            }
        }
    }
}
