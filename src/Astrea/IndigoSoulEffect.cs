/*
 * Cellarius effect whose description embeds the refresh action's text with its last character
 * trimmed. After that text comes either the amount or, when the amount is NO_VALUE or -1, the X
 * placeholder.
 */
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "IndigoSoulEffect", menuName = "Data/Battle/Effects/Cellarius/IndigoSoulEffect")]
    public class IndigoSoulEffect : Effect
    {
        [SerializeField]
        private BattleActions.RefreshAction refreshAction;

        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            string desc = GetLocalizedDescription();
            if (amount == EffectsValues.NO_VALUE || amount == -1)
            {
                // Both sentinel amounts count as unknown, so neither is ever printed as a number.
                return GetEffectDescriptionWithAmountReplacedWithX(desc, refreshAction.GetActionDescription(EffectsValues.NO_VALUE).RemoveLast(), GetNumberToReplaceWithX());
            }
            return Smart.Format(desc, refreshAction.GetActionDescription(EffectsValues.NO_VALUE).RemoveLast(), amount);
        }
    }
}
