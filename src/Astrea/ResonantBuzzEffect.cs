/*
 * Austra effect that turns a purification amount into an omen activation of the configured battle
 * action, multiplied by a fixed factor. Its description uses that action's text for the
 * multiplier.
 */
using Astrea.BattleActions;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ResonantBuzzEffect", menuName = "Data/Battle/Effects/Austra/ResonantBuzz Effect")]
    public class ResonantBuzzEffect : Effect
    {
        [Header("HornetDustEffect")]
        [SerializeField]
        private BattleAction battleAction;
        [SerializeField]
        private int multiplier;
        [SerializeField]
        private OmenLogic omenLogic;

        protected override string GetEffectDescriptionWithAmountReplacedWithX(string localizedDescription, int amount, GameObject effectOwner)
        {
            // In Simplified Chinese the action text is left out, so the template gets only the X
            // placeholder.
            if (LanguagesIndexes.IsCurrentLanguageSimplifiedChinese())
            {
                localizedDescription = Smart.Format(GetLocalizedDescription(), GetNumberToReplaceWithX());
            }
            else
            {
                localizedDescription = Smart.Format(GetLocalizedDescription(), GetNumberToReplaceWithX(), battleAction.GetActionDescription(multiplier).RemoveLastIfDotOrComma());
            }
            
            localizedDescription = FormattedDescriptionReplacedWithX(localizedDescription);
            return localizedDescription;
        }

        protected override string GetEffectDescriptionWithAmount(int amount, GameObject effectOwner)
        {
            return Smart.Format(GetLocalizedDescription(), amount, battleAction.GetActionDescription(multiplier).RemoveLastIfDotOrComma());
        }

        public void DealPurification(int purificationAmount)
        {
            // The omen receives purificationAmount times multiplier, so 3 with a multiplier of 2
            // gives 6, along with null arguments, no modifier and false.
            omenLogic.ActivateOmen(battleAction, purificationAmount * multiplier, null, null, CorruptionPurifyModifierEnum.NONE, false);
        }
    }
}
