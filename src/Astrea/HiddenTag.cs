/*
 * A tag whose description is the base tag text followed by the same localized reroll-removal note
 * that HiddenEffect uses.
 */
using Astrea.BattleActions;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "HiddenTag", menuName = "Data/Battle/Battle Actions/Tags/HiddenTag", order = 0)]
    public class HiddenTag : Tag
    {
        private const string hiddenRemovedByRerollID = "HiddenRemovedByReroll";
        public override string GetTagDescription()
        {
            return base.GetTagDescription() + "\n" + 
                ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(hiddenRemovedByRerollID);
        }
    }
}
