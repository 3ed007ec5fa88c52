/*
 * Tooltip for the draw pool. Smart.Format fills {0} with the draw amount including modifiers, {1}
 * with the hand limit and {2} with the click or select prompt word.
 */
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenuAttribute(fileName = "DrawPoolDescriptionData", menuName = "Data/UIDescriptionData/DrawPoolDescriptionData", order = 0)]

    public class DrawPoolDescriptionData : ButtonDescriptionData
    {
        [Header("Player Dice Holder")]
        [SerializeField] private PlayerDiceHolder playerDiceHolder;

        public override string ButtonDescription
        {
            get => Smart.Format(GetLocalizedDescription(), playerDiceHolder.GetDrawDicesAmountWithModifiersForDescription(), ReferenceSingleton<PlayerDiceManager>.Instance.HandLimit, GetLocalizedClickInputString());
        }
    }
}
