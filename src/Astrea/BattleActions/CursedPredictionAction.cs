/*
 * Chains two actions on a chosen die: it hands the first chosen die to the precision action, casts
 * the hex action, and runs the precision cast only from the hex's completion callback.
 */
using System;
using UnityEngine;

namespace Astrea.BattleActions {
    [CreateAssetMenu(fileName = "CursedPredictionAction", menuName = "Data/Battle/Battle Actions/Moonie/CursedPrediction Action")]
    public class CursedPredictionAction : ChooseDiceAction {
        [Header("Action Specifics")]
        [SerializeField] private PrecisionAction precisionAction;
        [SerializeField] private HexAction hexAction;

        public PrecisionAction PrecisionAction { get { return precisionAction; } }
        public HexAction HexAction { get { return hexAction; } }

        public override void ActionSelected(int amount) {
            // Selecting this action also resets the precision action's variables, so nothing from
            // an earlier precision use carries over.
            base.ActionSelected(amount);
            precisionAction.ResetVariables();
        }

        public override void CastAmount(int amount, GameObject source) {
            // Only the first chosen die is passed on. The played flag is set here as well, because
            // precision's Cast is reached only later, through the callback.
            precisionAction.SetPrecisionActionPlayed();
            precisionAction.DiceSelected(diceList[0]);

            hexAction.CastAmountAction(amount, source, () => {
                precisionAction.Cast(source);
            }, true);
        }
    }
}
