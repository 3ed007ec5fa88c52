/*
 * Draws random companion offers and shows them on a reward panel. GetReward creates the panel on
 * first use and reseeds Unity's random generator from the map position and clearing reward count
 * when the last draw left nothing. It then builds the offers, raises
 * OnRuntimeCompanionRewardsGenerated and records the offered companions. GetCompanionDatas filters
 * the rarity tier's pool before picking. One reward level, computed for the whole draw, picks each
 * companion's effects and is also written to companionLevelRewardIntReference.
 */
using System.Collections.Generic;
using UnityEngine;
using GalreNia.Events;
using GalreNia.Variables;

namespace Astrea
{
    [CreateAssetMenu(fileName = "CompanionReward", menuName = "Data/Rewards/CompanionReward", order = 0)]
    public class CompanionReward : Reward
    {
        /// <summary>
        /// Holds the companions offered by the last draw. They are left out of the next draw, so a
        /// reshuffle offers different ones, and while the list is not empty the next draw does not
        /// reseed.
        /// </summary>
        [System.NonSerialized]
        public List<CompanionData> JustShuffledCompanionData = new List<CompanionData>();

        [Header("Companion Reward")]
        [SerializeField] private PlayerData playerData;
        [SerializeField] private CompanionsTierListsList companionsTierListsList;
        [SerializeField] private ListRuntimeCompanionEvent OnRuntimeCompanionRewardsGenerated;
        [SerializeField] private CurrentCompanions currentCompanions;
        [SerializeField] private int companionRewardAmount;
        [SerializeField] private GameObject companionRewardPanelPrefab;
        [SerializeField] private GameObjectReference companionRewardPanelReference;
        [SerializeField] private CompanionRarity companionRarity;
        [SerializeField] private IntReference companionLevelRewardIntReference;
        [SerializeField] private CompanionRewardStartingEffect companionRewardStartingEffect;
        [SerializeField] private MapHandler mapHandler;

        public override void GetReward()
        {
            // The panel is created only when the reference is empty, and only then is the offered
            // list cleared.
            if (companionRewardPanelReference.value == null)
            {
                JustShuffledCompanionData.Clear();
                companionRewardPanelReference.value = Instantiate(companionRewardPanelPrefab);
                companionRewardPanelReference.value.GetComponent<Canvas>().worldCamera = Camera.main;
            }

            var mapPlayerTrackerCurrentClearingRewardCount
                = mapHandler.GetSeedWithCurrentMapPlayerTrackerAndCurrentClearingRewardCount();

            // Seeding only on a fresh draw makes the first offer repeat for the same map state,
            // while later draws go on with the random sequence.
            if (JustShuffledCompanionData.Count == 0)
            {
                RandomUtilities.SetUnityEngineRandomInitStateSeed(
                    mapPlayerTrackerCurrentClearingRewardCount);
            }

            var runtimeCompanions = GetRuntimeCompanions(companionRewardAmount, false);
            OnRuntimeCompanionRewardsGenerated.Raise(runtimeCompanions);

            // GetCompanionDatas cleared the list during this call, so afterwards it holds exactly
            // this draw's companions.
            for (var i = 0; i < runtimeCompanions.Count; i++)
            {
                JustShuffledCompanionData.Add(runtimeCompanions[i].CompanionData);
            }
        }

        /// <summary>
        /// Builds each companion's effects in three parts: a copy of its own effects at the reward
        /// level, a copy of the sentinel omen list, and one randomly picked extra effect for that
        /// level when any exist.
        /// </summary>
        public List<RuntimeCompanion> GetRuntimeCompanions(int companionAmount, bool higherLevelCompanion)
        {
            List<CompanionData> companionDatas = GetCompanionDatas(companionAmount);
            List<RuntimeCompanion> runtimeCompanions = new List<RuntimeCompanion>();

            var rewardLevel = GetCompanionRewardLevelAndUpdateCompanionLevelRewardIntReference(higherLevelCompanion);

            for (var i = 0; i < companionDatas.Count; i++)
            {
                List<StartingEffect> companionStartingEffects = new List<StartingEffect>();
                // rewardLevel indexes both this level array and the one in
                // companionRewardStartingEffect. The level methods clamp it to 0–4, so both arrays
                // need entries up to that level.
                var startingEffects = companionDatas[i].GetCompanionLevels()[rewardLevel].StartingEffects;

                for (var j = 0; j < startingEffects.Length; j++)
                {
                    companionStartingEffects.Add(startingEffects[j]);
                }

                // A new list for each companion, so no two companions share a sentinel effects
                // list.
                List<StartingEffect> sentinelEffects = new List<StartingEffect>();
                List<StartingEffect> sentinelList
                    = ReferenceSingleton<AssetsReference>.Instance.MiscOmensHandler.SentinelStartingEffectOmenList;

                for (int j = 0; j < sentinelList.Count; j++)
                {
                    sentinelEffects.Add(sentinelList[j]);
                }

                var companionRewardStartingEffects
                    = companionRewardStartingEffect.CompanionRewardStartingEffects[rewardLevel].StartingEffects;

                if (companionRewardStartingEffects.Length > 0)
                {
                    sentinelEffects.Add(companionRewardStartingEffects.PickRandom());
                }

                runtimeCompanions.Add(new RuntimeCompanion(companionDatas[i], rewardLevel,
                    companionStartingEffects, sentinelEffects));
            }

            return runtimeCompanions;
        }

        private List<CompanionData> GetCompanionDatas(int amount)
        {
            CompanionRarityTier companionRarityTier = companionRarity.GetCompanionRarityTier();
            List<CompanionData> companionsDatasList
                = companionsTierListsList.GetCompanionsTierListCompanionDatas(companionRarityTier)
                    .Duplicate();

            // Removes companions the player already has.
            companionsDatasList.RemoveAll(companion => currentCompanions.PlayerHasCompanion(companion));

            // Keeps only companions that belong to the current character or to any character.
            companionsDatasList.RemoveAll(companion =>
                companion.Character != playerData.AnyCharacter
                && companion.Character != playerData.CurrentCharacter);

            // Drops the last draw's offers so a reshuffle cannot repeat them.
            companionsDatasList.RemoveAll(companion => JustShuffledCompanionData.Contains(companion));

            // At character level 1 or lower, two companions are also removed. Their IDs are
            // compared with spaces removed.
            if (playerData.CurrentCharacter.GetCharacterLevel() <= 1)
            {
                companionsDatasList.RemoveAll(companion => companion.CompanionID.Replace(" ", "") == "UnknownDevice");
                companionsDatasList.RemoveAll(companion => companion.CompanionID.Replace(" ", "") == "HaywireThopter");
            }

            // Cleared only after the filter above has used it; GetReward refills it with this
            // draw.
            JustShuffledCompanionData.Clear();

            return companionsDatasList.PickRandom(amount);
        }

        public int GetCompanionRewardLevelAndUpdateCompanionLevelRewardIntReference(bool higherLevelCompanion)
        {
            // The higher of the two levels wins. For example, a visit-based level of 2 and a
            // companion-based level of 1 give 2.
            int smallerValue
                = Mathf.Max(GetSentinelShopRewardTimesVisitedBasedRewardLevel(),
                    GetCompanionBasedRewardLevel(higherLevelCompanion));

            companionLevelRewardIntReference.SetValue(smallerValue);
            return smallerValue;
        }

        /// <summary>
        /// With exactly one companion the level is 0, whatever the flag says. In higher mode the
        /// level is the highest companion level plus one, clamped to 0–4. With no companions the
        /// highest stays at -1, so the level is 0. Otherwise the level is the lowest companion
        /// level plus one, with the search starting at 3, so levels 2 and 1 give 2, levels 4 and 5
        /// give 4, and no companions give 0.
        /// </summary>
        private int GetCompanionBasedRewardLevel(bool higherLevelCompanion)
        {
            int rewardLevel = -1;

            if (currentCompanions.RuntimeCompanions.Count == 1)
            {
                rewardLevel = 0;
            }
            else if (higherLevelCompanion)
            {
                int highestCompanionLevel = -1;
                for (var i = 0; i < currentCompanions.RuntimeCompanions.Count; i++)
                {
                    var runtimeCompanion = currentCompanions.RuntimeCompanions[i];

                    var companionLevel = runtimeCompanion.CompanionLevel;
                    if (companionLevel > highestCompanionLevel)
                    {
                        highestCompanionLevel = companionLevel;
                    }
                }

                rewardLevel = highestCompanionLevel + 1;
                rewardLevel = Mathf.Clamp(rewardLevel, 0, 4);
            }
            else
            {
                int smallestCompanionLevel = 3;

                if (currentCompanions.RuntimeCompanions.Count <= 1)
                {
                    smallestCompanionLevel = -1;
                }
                else
                {
                    for (var i = 0; i < currentCompanions.RuntimeCompanions.Count; i++)
                    {
                        var runtimeCompanion = currentCompanions.RuntimeCompanions[i];
                        var companionLevel = runtimeCompanion.CompanionLevel;

                        if (companionLevel < smallestCompanionLevel)
                        {
                            smallestCompanionLevel = companionLevel;
                        }
                    }
                }

                rewardLevel = smallestCompanionLevel + 1;

                rewardLevel = Mathf.Clamp(rewardLevel, 0, 4);
            }

            return rewardLevel;
        }

        /// <summary>
        /// Half the visit counter, rounded down and capped at 4. For example, 5 visits give 2, and
        /// 11 visits give 4 instead of 5.
        /// </summary>
        private int GetSentinelShopRewardTimesVisitedBasedRewardLevel()
        {
            return Mathf.Min(Mathf.FloorToInt(playerData.SentinelShopOrRewardTimesVisitedCounter / 2f), 4);
        }
    }
}
