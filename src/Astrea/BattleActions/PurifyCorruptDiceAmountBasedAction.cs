/*
 * Purify whose counter is the number of matching dice the player dice holder reports, picked
 * either by tier or by name. The inherited PurifyAmount multiplies that count by the cast amount
 * or fixed multiplier and adds the base purify, so CheckConditionToBeCasted fails while no
 * matching dice exist and no base amount is set.
 */
using NaughtyAttributes;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "PurifyCorruptDiceAmountBasedAction", menuName = "Data/Battle/Battle Actions/Purification Actions/PurifyCorruptDiceAmountBased Action")]
    public class PurifyCorruptDiceAmountBasedAction : PurifyCorruptWithMultiplierActions
    {
        [Header("Action Specifics")]
        [SerializeField] PlayerDiceHolder playerDiceHolder;
        [SerializeField, HideIf("enableDiceAmountByName")] DiceTier diceTier;
        [SerializeField] bool enableDiceAmountByName;
        [SerializeField, ShowIf("enableDiceAmountByName")] string diceName;
        [SerializeField, ShowIf("enableDiceAmountByName")] bool exactName;
        [SerializeField, ShowIf("enableDiceAmountByName")] string exactNameID;

        [Header("Dice Amount")]
        [SerializeField] bool getDiceAmountOnlyFromHand;

        public DiceTier DiceTier => diceTier;
        public bool ExactName => exactName;
        public string ExactNameID => exactNameID;
        public bool GetDiceAmountOnlyFromHand => getDiceAmountOnlyFromHand;

        public override int PurifyCounter(bool checkConditionToBeCastedOrPreview)
        {
            int diceAmount = 0;
            if (!enableDiceAmountByName)
            {
                // The returned counts are indexed by the tier's DiceTierID;
                // getDiceAmountOnlyFromHand is forwarded as the first argument.
                diceAmount = playerDiceHolder.GetDiceByTypeAmount(getDiceAmountOnlyFromHand, false)[diceTier.DiceTierID];
            }
            else
                diceAmount = playerDiceHolder.GetDiceByNameAmount(diceName, exactName);

            return diceAmount;
        }
    }
}
