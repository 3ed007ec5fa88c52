/*
 * Builds the tooltip text for a tag tied to one AreaPurifyCorruptEffect, following the same wave,
 * radiant bomb and default branches as the effect's own description. It passes -1 as the action
 * amount because no stack amount is known here.
 */
using Astrea.BattleActions;
using UnityEngine;
using UnityEngine.Localization;

namespace Astrea
{
    [CreateAssetMenu(fileName = "AreaPurifyCorruptEffectCustomTag", menuName = "Data/Battle/Battle Actions/Tags/AreaPurifyCorruptEffectCustomTag", order = 0)]
    public class AreaPurifyCorruptEffectCustomTag : Tag
    {
        [SerializeField]
        private AreaPurifyCorruptEffect areaPurifyCorruptEffect;

        public override string GetTagDescription()
        {
            BattleAction battleAction = areaPurifyCorruptEffect.BattleAction;
            string returnDescription = "";
            if (areaPurifyCorruptEffect.Wave)
            {
               // Wave uses this tag's own localized key, tagID plus "_D", filled the same way as
               // the effect's wave description.
               returnDescription = UnityEngine.Localization.SmartFormat.Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(tagID + "_D"), battleAction.GetActionDescription(-1).RemoveLast(), ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedThenEnemyLoseAllEffect(areaPurifyCorruptEffect));
            }
            else
            {
                if (areaPurifyCorruptEffect.RadiantBomb)
                {
                    // Radiant bomb fills the base tag description with the action text.
                    returnDescription = UnityEngine.Localization.SmartFormat.Smart.Format(base.GetTagDescription(), battleAction.GetActionDescription(-1));
                }
                else
                {
                    // The default branch uses the shared "when enemy defeated" tag template, with
                    // the effect's name and the action text.
                    returnDescription = UnityEngine.Localization.SmartFormat.Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedWhenEnemyDefeatedTagBase(), areaPurifyCorruptEffect.GetEffectName(), battleAction.GetActionDescription(-1));
                }
            }
            return returnDescription;
        }
    }
}
