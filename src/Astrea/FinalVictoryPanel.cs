/*
 * Fills in the final victory screen and settles end-of-run progression. The heading's localization
 * key depends on whether the map is on Astrea's heart. On the heart, the second-phase XP, the
 * current character's hero achievement (with first-time analytics), the saviors achievement and
 * the purification level achievement are handled. Anomaly level achievements apply in area index 2
 * or on the heart. The other checks run on every final victory and compare run data (hearts lost,
 * companions, omens, dice pool) against each achievement's threshold. Analytics are sent only when
 * a saved agreement exists and loads as true.
 */
using System.Collections.Generic;
using DemiLib;
using GalreNia;
using TMPro;
using UnityEngine;

namespace Astrea
{
    public class FinalVictoryPanel : MonoBehaviour
    {

        /// <summary>
        /// Localization keys for the heading: one for reaching the heart and one for purifying
        /// Astrea there.
        /// </summary>
        const string astreasHeartReachedID = "AstreasHeartReached";
        const string astreaPurifiedID = "AstreaPurified";

        [Header("Components")]
        [SerializeField] TextMeshProUGUI finalVictoryText;
        [SerializeField] MapHandler mapHandler;

        [Header("Progression")]
        [SerializeField] PlayerProgressionData playerProgressionData;
        [SerializeField] PlayerData playerData;
        [SerializeField] PlayerScoreXPData playerScoreXPData;

        [Header("Unbeatable Achievement")]
        [SerializeField] AchievementData unbeatableAchievementData;

        [Header("Artificer Achievement")]
        [SerializeField] CurrentCompanions currentCompanions;
        [SerializeField] AchievementData artificerAchievementData;

        [Header("Sentinel Phobic AchievementData")]
        [SerializeField] AchievementData sentinelPhobicAchievementData;

        [Header("Blessing Related Achievement")]
        [SerializeField] PlayerCurrentOmens playerCurrentOmens;
        [SerializeField] AchievementData favoredbytheCosmosAchievementData;
        [SerializeField] AchievementData skepticalAchievementData;

        [Header("Astrarium Size Achievements")]
        [SerializeField] PlayerDiceInventoryData allDicePool;
        [SerializeField] AchievementData pocketAstrariumAchievementData; 
        [SerializeField] AchievementData astrariumofHoldingAchievementData;

        [Header("Unepic Hero Achievement")]
        [SerializeField] AchievementData unepicHeroAchievementData;
        [SerializeField] DiceTier epicDiceTier;

        [Header("Dice Specialist Achievement")]
        [SerializeField] AchievementData diceSpecialistAchievementData;
        [SerializeField] DiceTier starterDiceTier;

        [Header("Astrea's Saviors Achievement")]
        [SerializeField] AchievementData astreasSaviorsAchievementData;

        [Header("Anomaly Level Achievements")]
        [SerializeField] AchievementData anomalyControlAchievementData;
        [SerializeField] AchievementData anomalyMasterAchievementData;

        [Header("Astrea Level Achievements")]
        [SerializeField] AchievementData purificationAvatarAchievementData;

        [Header("Analytics")]
        [SerializeField] TimerStatistics totalPlaytime;
        [SerializeField] SaveSystem saveSystem;

        public void Initialize()
        {
            // On the heart the purified text is shown. Anywhere else the heart-reached text is
            // shown.
            string finalVictoryTextID = mapHandler.IsOnAstreasHeart ? astreaPurifiedID : astreasHeartReachedID;

            finalVictoryText.SetText(LocalizationManager.Instance.GetLocalizedString(finalVictoryTextID));

            FinalVictoryAchievementsAndProgression();
        }

        void FinalVictoryAchievementsAndProgression()
        {

            if (mapHandler.IsOnAstreasHeart)
            {
                playerScoreXPData.AstreaSecondPhaseBattleWon();

                // The hero achievement is unlocked once per character, and the first-time
                // analytics are sent only at that first unlock.
                if (!playerData.CurrentCharacter.CharacterAchievement.HeroAchievementData.IsUnlocked())
                {
                    playerData.CurrentCharacter.CharacterAchievement.HeroAchievementData.Unlock();
                    FirstTimePlayerDefeatedAstreaWithCharacterAnalytics();
                }

                if (!astreasSaviorsAchievementData.IsUnlocked() && playerProgressionData.AllCharactersDefeatedAstrea())
                {
                    astreasSaviorsAchievementData.Unlock();
                }

                // Inclusive threshold. For example, with AchievementVariableAmount 10, a level of
                // 10 unlocks it.
                if (playerData.CurrentCharacterCurrentAstreaLevel >= purificationAvatarAchievementData.AchievementVariableAmount)
                {
                    purificationAvatarAchievementData.Unlock();
                }
            }

            if (mapHandler.CurrentAreaIndex == 2 || mapHandler.IsOnAstreasHeart)
            {
                // The two anomaly thresholds are tested independently against the same level, so
                // one victory can unlock both.
                if (playerData.CurrentCharacterCurrentAnomalyLevel >= anomalyControlAchievementData.AchievementVariableAmount)
                {
                    anomalyControlAchievementData.Unlock();
                }

                if (playerData.CurrentCharacterCurrentAnomalyLevel >= anomalyMasterAchievementData.AchievementVariableAmount)
                {
                    anomalyMasterAchievementData.Unlock();
                }
            }

            // Only a run with no hearts lost in battle qualifies.
            if (playerScoreXPData.HeartsLostOnBattleCounter == 0)
                unbeatableAchievementData.Unlock();

            if (currentCompanions.IsAllCompanionsOnMaxLevelAndHasTwoCompanions())
                artificerAchievementData.Unlock();

            if (currentCompanions.RuntimeCompanions.Count == 0)
                sentinelPhobicAchievementData.Unlock();

            if (playerCurrentOmens.RuntimeOmens.Count >= favoredbytheCosmosAchievementData.AchievementVariableAmount)
                favoredbytheCosmosAchievementData.Unlock();

            List<RuntimeOmenData> currentOmensWithoutStarterOmens = playerCurrentOmens.RuntimeOmens.Duplicate();
            // Starter omens are filtered out. Skeptical unlocks when no non-starter omen is left,
            // even if starter omens remain.
            currentOmensWithoutStarterOmens.RemoveAll(runtimeOmen => runtimeOmen.OmenData.IsStarter);

            if (currentOmensWithoutStarterOmens.Count == 0)
                skepticalAchievementData.Unlock();

            // The dice count is only fetched while at least one size achievement is still locked.
            // Pocket uses <= and Holding uses >=, so with thresholds of 20 and 60, 15 dice unlocks
            // Pocket and 60 dice unlocks Holding.
            if (!pocketAstrariumAchievementData.IsUnlocked() || !astrariumofHoldingAchievementData.IsUnlocked())
            {
                int dicesAmount = allDicePool.GetDicesAmount();

                if (dicesAmount <= pocketAstrariumAchievementData.AchievementVariableAmount)
                    pocketAstrariumAchievementData.Unlock();

                if (dicesAmount >= astrariumofHoldingAchievementData.AchievementVariableAmount)
                    astrariumofHoldingAchievementData.Unlock();
            }

            if (!unepicHeroAchievementData.IsUnlocked() && allDicePool.GetDiceAmountFromSpecificTier(epicDiceTier) == 0)
                unepicHeroAchievementData.Unlock();

            if (!diceSpecialistAchievementData.IsUnlocked())
            {
                List<DiceTier> differentDiceTiers = allDicePool.GetDifferentDiceTierList();
                // List.Remove drops only the first starter entry. The achievement unlocks when at
                // most one other tier remains. For example, {starter, rare} leaves 1 and unlocks
                // it, while {starter, rare, epic} leaves 2 and does not.
                differentDiceTiers.Remove(starterDiceTier);

                if (differentDiceTiers.Count <= 1)
                    diceSpecialistAchievementData.Unlock();
            }
        }


        void FirstTimePlayerDefeatedAstreaWithCharacterAnalytics()
        {
            if (!saveSystem.HasAgreementSaveKey())
                return;

            if (!saveSystem.LoadAgreement())
                return;

            string customEventName = "FirstTimePlayerDefeatedAstreaWithCharacter";

            // Per-character playtime is read from data.value right after loading. The same object
            // is reloaded with a different argument further down before being read again.
            totalPlaytime.LoadStatisticsData(playerData.CurrentCharacter.CharacterName, false);
            float timeToDefeatAstrea = totalPlaytime.data.value;

            Dictionary<string, object> parameters = new Dictionary<string, object>
        {
            { "Character", playerData.CurrentCharacter.CharacterName },
            { "FirstTimePlayerDefeatedAstreaWithCharacterTime", timeToDefeatAstrea },
            { "CharacterLevel", playerData.CurrentCharacter.GetCharacterLevel() }
        };
            Unity.Services.Analytics.AnalyticsService.Instance.CustomData(customEventName, parameters);

            // The account-wide first-defeat event is sent only while the saved flag says Astrea
            // was never defeated.
            if(!saveSystem.LoadIsDefeatedAstreaAtLeastOnce())
            {
                customEventName = "FirstTimePlayerDefeatedAstrea";

                totalPlaytime.LoadStatisticsData("", false);
                timeToDefeatAstrea = totalPlaytime.data.value;

                parameters = new Dictionary<string, object>
                {
                    { "Character", playerData.CurrentCharacter.CharacterName },
                    { "FirstTimePlayerDefeatedAstreaTime", timeToDefeatAstrea }
                };
                Unity.Services.Analytics.AnalyticsService.Instance.CustomData(customEventName, parameters);
            }

            // Flush uploads the queued custom events now instead of waiting for the analytics
            // service's periodic send.
            Unity.Services.Analytics.AnalyticsService.Instance.Flush();
            Debug.Log("===== First Time Defeated Astrea Analytics Flushed =====");
        }
    }
}
