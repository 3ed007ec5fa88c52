/*
 * Draws random dice from the player's discard pool into the hand. Casting is blocked while the
 * discard is empty. CastAmount picks amount dice at random, copies the picked list, removes one
 * copy of each from the discard inventory, and hands them to drawDicesState flagged as from the
 * discard.
 */
using System.Collections.Generic;
using Astrea.GameStates;
using NaughtyAttributes;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "DrawDiscardAction", menuName = "Data/Battle/Battle Actions/Orion/DrawDiscard Action")]
    public class DrawDiscardAction : BattleAction
    {
        [Header("Action Specifics")]
        [SerializeField] private DrawDicesState drawDicesState;
        [SerializeField] private PlayerDiceInventoryData playerDiceDiscardPool;
        [Header("Debug")]
        [SerializeField, NaughtyAttributes.HorizontalLine(2f, color: EColor.Black)] protected bool verbose;

        public override bool CheckConditionToBeCasted(bool playerHand, DiceOwnerEnum diceOwnerEnum)
        {
            if (playerDiceDiscardPool.GetAllDices().Count == 0)
            {
                DebugExtensions.DebugLogIfVerbose($"No dice on discard, cant draw from discard", verbose);

                return false;
            }

            return true;
        }

        public override void CastAmount(int amount, GameObject source)
        {
            // Duplicate makes a separate list before the loop below changes the discard inventory.
            List<Dice> diceToDrawFromDiscard = playerDiceDiscardPool.GetAllDices().PickRandom(amount, true).Duplicate();

            for (int i = 0; i < diceToDrawFromDiscard.Count; i++)
            {
                playerDiceDiscardPool.DecreaseDiceAmount(diceToDrawFromDiscard[i], 1, true);
            }

            // true marks the dice as from the discard; the third argument, which DrawAction fills
            // with sagesCardDrawDraw, is false here.
            drawDicesState.DrawSpecificDice(diceToDrawFromDiscard, true, false);

            DebugExtensions.DebugLogIfVerbose($"DRAW FROM DISCARD ACTION: Drawing {amount.ToString()} dice", verbose);
        }
    }
}
