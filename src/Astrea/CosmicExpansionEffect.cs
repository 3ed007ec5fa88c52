/*
 * Provides only a custom description. The base localized text is formatted with the amount as the
 * first value and the purify action's text as the second.
 */
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "CosmicExpansionEffect", menuName = "Data/Battle/Effects/Orion/CosmicExpansion Effect")]
    public class CosmicExpansionEffect : Effect
    {
        [Header("CosmicExpansion Effect")]
        [SerializeField] BattleActions.BattleAction purifyAction;

        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            string localizedBase = GetLocalizedDescription();
            // The action text variant depends on the language group: -4 for Latin languages, -3
            // otherwise. Its first letter is lowercased for use inside a sentence.
            string localizedActionPart = purifyAction.GetActionDescription(LanguagesIndexes.IsCurrentLanguageLatinLanguage() ? -4 : -3).LowercaseFirst();

            if (LanguagesIndexes.IsCurrentLanguageKorean())
            {
                // For Korean, every "의 " in the action text is removed before it goes into the
                // template.
                localizedActionPart = localizedActionPart.Replace("의 ", "");
            }

            // NO_VALUE shows the amount as X instead of a number.
            if(amount == EffectsValues.NO_VALUE)
            {
                localizedBase = GetEffectDescriptionWithAmountReplacedWithX(localizedBase, GetNumberToReplaceWithX(), localizedActionPart);
            }
            else
            {
                localizedBase = Smart.Format(localizedBase, amount, localizedActionPart);
            }

            return localizedBase + AppendedDescription();
        }
    }
}
