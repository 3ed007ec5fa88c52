/*
 * Lets a reroll trigger an omen. The description formats the configured action's text, using
 * either the stack amount or the fixed actionValue, chosen by useAmountOnDescription. On each
 * call, ActivateAction marks the effect on the owner and spawns VFX. It then passes the action to
 * the omen logic with the product diceRerolledAmount * actionValue * effectAmount. With VFX
 * enabled, the SFX plays and that step is delayed by vfxDelay through the coroutine handler;
 * otherwise it runs immediately. When rollingStars is set and the current turn is the draw turn,
 * the battle handler's RollingStars flag is raised just before the omen fires.
 */
using Astrea.BattleActions;
using GalreNia;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "OnDiceRerollEffect", menuName = "Data/Battle/Effects/Enemy/OnDiceReroll Effect")]
    public class OnDiceRerollEffect : Effect
    {
        [SerializeField] private BattleAction battleAction;
        /// <summary>
        /// Per-die multiplier for the omen amount; it also stands in for the amount in the
        /// description unless useAmountOnDescription is set.
        /// </summary>
        [SerializeField] private int actionValue = 1;
        [SerializeField] private OmenLogic omenLogic;
        [SerializeField] private float vfxDelay;
        [SerializeField] private bool useAmountOnDescription;
        [SerializeField] private bool rollingStars;

        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            return Smart.Format(GetLocalizedDescription(), 
                    battleAction.GetActionDescription(useAmountOnDescription ? amount : actionValue).
                        LowercaseFirst().RemoveLast());
        }

        public void ActivateAction(GameObject effectOwner, int diceRerolledAmount, int effectAmount = 1)
        {
            effectOwner.GetComponent<UnitEffects>().IsEffectActive(this, appendOnList: true);
            SpawnVFX(4);
            if (IsVFXEnabled())
            {
                PlayEffectActivationSFX();
                // The flag check and omen run inside the delayed callback, so the turn is read
                // when the delay ends, not when the reroll happened.
                InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance, vfxDelay, () =>
                {
                    if (rollingStars && ReferenceSingleton<TurnManager>.Instance.CurrentTurn == ReferenceSingleton<TurnManager>.Instance.DrawTurn)
                    {
                        ReferenceSingleton<BattleHandler>.Instance.RollingStars = true;
                    }
                    // Example: 3 dice rerolled, actionValue 1 and effectAmount 2 give an omen
                    // amount of 6.
                    omenLogic.ActivateOmen(battleAction, diceRerolledAmount * actionValue * effectAmount);
                });
            }
            else
            {
                if (rollingStars && ReferenceSingleton<TurnManager>.Instance.CurrentTurn == ReferenceSingleton<TurnManager>.Instance.DrawTurn)
                {
                    ReferenceSingleton<BattleHandler>.Instance.RollingStars = true;
                }
                omenLogic.ActivateOmen(battleAction, diceRerolledAmount * actionValue * effectAmount);
            }
        }
    }
}
