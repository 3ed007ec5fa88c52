/*
 * A tag whose description is the localized text for tagIDDescription, with one slot filled by the
 * referenced enhance action's tag value followed directly by its research modifier text.
 */
using Astrea;

using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "EnhanceCustomTag",
        menuName = "Data/Battle/Battle Actions/EnhanceCustomTag", order = 0)]
    public class EnhanceCustomTag : Tag
    {
        [SerializeField]
        private Astrea.BattleActions.EnhanceAction enhanceAction;

        [SerializeField]
        private bool playFeedback;

        public override string GetTagDescription()
        {
            return string.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(tagIDDescription), (enhanceAction.FinalValueForTag(playFeedback).ToString() + enhanceAction.GetResearchModifierText()));
        }
    }
}
