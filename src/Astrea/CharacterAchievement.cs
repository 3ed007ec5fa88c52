/*
 * Passes battle and collection events on to the achievement assets assigned to this asset. Each
 * typed hook forwards only when its field is set, so a missing asset turns that hook into a no-op.
 * The end-of-battle hook calls Unlock(true) on every array entry in order. The hero, champion and
 * mastery assets are only exposed through getters; none of these hooks touches them. This asset
 * holds no progress of its own, and each achievement keeps and checks its own.
 */
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// A character's own achievements, and the battle moments that can unlock them: a unit
    /// purified, an enemy purified, a sentinel acquired and the end of a battle. Each achievement
    /// checks its own conditions when asked to unlock.
    /// </summary>
    [CreateAssetMenu(fileName = "CharacterAchievement", menuName = "Data/Achievements/CharacterAchievement")]
    public class CharacterAchievement : ScriptableObject
    {
        [Header("Run Achievements")]
        [SerializeField] private AchievementData heroAchievementData;
        [SerializeField] private AchievementData championAchievementData;
        [SerializeField] private AchievementData masteryAchievementData;

        [Header("Battle Achievements")]
        [SerializeField] private CriticalTwistAchievementData criticalTwistAchievementData;
        [SerializeField] private SadisticPlanAchievementData sadisticPlanAchievementData;
        [SerializeField] private GottatinkeremallAchievementData gottatinkeremallAchievementData;
        [Tooltip("Tried at the start of the end of each won battle; each one checks its own requirement.")]
        [SerializeField] private AchievementData[] endOfBattleAchievementDatas = new AchievementData[0];

        #region Getters
        public AchievementData HeroAchievementData => heroAchievementData;
        public AchievementData ChampionAchievementData => championAchievementData;
        public AchievementData MasteryAchievementData => masteryAchievementData;
        #endregion

        /// <summary>
        /// Both purifyAmount and source go straight to the critical-twist check.
        /// </summary>
        public void OnUnitPurified(int purifyAmount, GameObject source)
        {
            if (criticalTwistAchievementData)
            {
                criticalTwistAchievementData.CriticalTwistUnlock(purifyAmount, source);
            }
        }

        /// <summary>
        /// Only the corruption stats and the source reach the sadistic-plan check.
        /// </summary>
        public void OnEnemyPurified(int purifyAmount, CorruptedAnimalCorruptionStats corruptedAnimalCorruptionStats, GameObject source)
        {
            if (sadisticPlanAchievementData)
            {
                sadisticPlanAchievementData.SadisticPlanUnlock(corruptedAnimalCorruptionStats, source);
            }
        }

        /// <summary>
        /// The companion is handed to that asset's collected list; this class keeps no list of its
        /// own.
        /// </summary>
        public void NewCompanionAcquired(CompanionData companionData)
        {
            if (gottatinkeremallAchievementData)
            {
                gottatinkeremallAchievementData.NewCompanionAcquiredAddToGottatinkeremallCompanionsCollectedList(companionData);
            }
        }

        public void OnStartEndOfBattleState()
        {
            // Entries are tried in array order, each with Unlock(true). The default empty array
            // makes this loop do nothing.
            for (int i = 0; i < endOfBattleAchievementDatas.Length; i++)
            {
                endOfBattleAchievementDatas[i].Unlock(true);
            }
        }
    }
}
