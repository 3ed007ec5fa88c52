/*
 * Supplies only a description: a localized template filled with the action text, plus a literal
 * "{0}" that stays in the result for a later format pass.
 */
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "OnNextCastDevotionOrbEffect", menuName = "Data/Battle/Effects/Orion/OnNextCastDevotionOrbEffect")]
    public class OnNextCastDevotionOrbEffect : Effect
    {
        const string onNextCastDevotionOrbBaseID = "OnNextCastDevotionOrbBase";

        [Header("Description")]
        [SerializeField] BattleActions.BattleAction battleAction;

        protected override string GetLocalizedDescription()
        {
            // Latin languages use the -4 action variant and others use NO_VALUE. The text is
            // lowercased at the start, then passed through RemoveLast.
            return Smart.Format(localizationManager.GetLocalizedString(onNextCastDevotionOrbBaseID), battleAction.GetActionDescription(LanguagesIndexes.IsCurrentLanguageLatinLanguage() ? -4 : EffectsValues.NO_VALUE).LowercaseFirst().RemoveLast(), "{0}");
        }
    }
}
