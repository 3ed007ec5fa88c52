/*
 * Builds a localized achievement description that names a boss. The base text always comes from
 * the fixed key in customIdDescription, and the idDescription argument is not read. The boss name
 * comes from one of three sources chosen by inspector toggles and fills the first format slot of
 * that text.
 */
using NaughtyAttributes;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "BossesAchievementDataCustomDescription", menuName = "Data/Achievements/BossesAchievementDataCustomDescription")]
    public class BossesAchievementDataCustomDescription : AchievementDataCustomDescription
    {
        const string customIdDescription = "DefeatEnemyAchievement";
        [SerializeField, HideIf("hideNodeViewData")] NodeViewData bossNodeViewData;
        [SerializeField] bool enableBossNameID;
        [SerializeField, ShowIf("enableBossNameID")] string bossNameID;
        [SerializeField] bool enableBossCorruptedAnimalData;
        [SerializeField, ShowIf("enableBossCorruptedAnimalData")] CorruptedAnimalData bossCorruptedAnimalData;
        /// <summary>
        /// Hides the node reference in the inspector whenever either toggle is on, because
        /// GetDescription then never reads it.
        /// </summary>
        bool hideNodeViewData => enableBossNameID || enableBossCorruptedAnimalData;

        public override string GetDescription(string idDescription)
        {
            Debug.Log("[ASTREA] BossesAchievementDataCustomDescription: " + name);
            var customDescription = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(customIdDescription);
            var bossName = "";
            // bossNameID takes priority over the corrupted animal data when both toggles are on.
            // With neither toggle on, the node view's boss data is used. If that boss data is
            // missing, bossName stays empty and the text is formatted with "".
            if(enableBossNameID)
            {
                bossName = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(bossNameID);
            }
            else if(enableBossCorruptedAnimalData)
            {
                Debug.Log("[ASTREA] 2 bossCorruptedAnimalData" + bossCorruptedAnimalData);
                bossName = bossCorruptedAnimalData.GetLocalizedName();
            }
            else
            {
                Debug.Log("[ASTREA] 3 bossNodeViewData: " + bossNodeViewData);
                if(bossNodeViewData.BossData)
                    bossName = bossNodeViewData.BossData.GetLocalizedName();
                else Debug.Log("[ASTREA] MISSING BOSS DATA 3: " + name);
            }
            return string.Format(customDescription, bossName);
        }
    }
}
