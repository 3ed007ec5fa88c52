/*
 * Describes the recycle action from its raw template filled with the fixed values 1 and 2. Only
 * while isOnBattleScene is set, it appends a localized preview line computed from the player's
 * recycled sentinel count.
 */
using Astrea;
using Astrea.BattleActions;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;

using GalreNia.ReferencesHolders;

namespace Astrea
{
    [CreateAssetMenu(fileName = "RecycleActionCustomDescription",
        menuName = "Data/Battle/Battle Actions/BaseBattleActionData/RecycleActionCustomDescription", order = 0)]
    public class RecycleActionCustomDescription : CustomBattleActionDescription
    {
        private const string recyclePreviewID = "RecyclePreview";

        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            string recyclePreview = "";
            if (isOnBattleScene)
            {
                // Adding one before halving and flooring rounds half-counts up: 0 gives 0, 1 gives
                // 1, 2 gives 1 and 3 gives 2.
                int swordsCount = Mathf.FloorToInt((ReferenceSingleton<PlayerDiceManager>.Instance.PlayerDiceHolder.RecycledSentinelAmount + 1) / 2f);

                recyclePreview = "\n" + Smart.Format(localizationManager.GetLocalizedString(recyclePreviewID), swordsCount);
            }

            return Smart.Format(GetRawLocalizedDescription(battleAction), 1, 2) + recyclePreview;
        }
    }
}
