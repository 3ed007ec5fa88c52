/*
 * Wraps the Unity Gaming Services analytics client: it initialises the services once per run,
 * starts data collection when a stored consent flag is true, and sends custom events about star
 * shards and battles built from PlayerData and MapHandler. SaveSystem holds the consent answer;
 * InitializeAnalytics awaits service setup before VerifyConsent reads it, and ConsentGiven and
 * ConsentRefused start or stop collection. The battle events share helpers that turn anomaly and
 * Astrea levels of -1 into 0 and pick a battle package name, and when GameController.IsDemo is set
 * they use an event name ending in Demo with fewer fields.
 */
using System.Collections.Generic;
using Unity.Services.Analytics;
using Unity.Services.Core;
using Unity.Services.Core.Environments;
using UnityEngine;

namespace Astrea
{
    public class AnalyticsManager : ReferenceSingleton<AnalyticsManager>
    {
        private const string areaIndexParameter = "AreaIndex";
        private const string difficultyLevelParameter = "DifficultyLevel";
        private const string battlePackageParameter = "BattlePackage";
        private const string characterParameter = "Character";

        [Header("Assets")]
        [SerializeField] private PlayerData playerData;
        [SerializeField] private MapHandler mapHandler;
        [SerializeField] private SaveSystem saveSystem;

        public string AreaIndexParameter { get => areaIndexParameter; }
        public string DifficultyLevelParameter { get => difficultyLevelParameter; }
        public string BattlePackageParameter { get => battlePackageParameter; }
        public string CharacterParameter { get => characterParameter; }

        /// <summary>
        /// Static, so it is shared by all instances: only the first AnalyticsManager to run Awake
        /// starts initialisation and later ones skip it.
        /// </summary>
        private static bool initialized;
        /// <summary>
        /// Holds the consent value between the two EraseSaveButtonPressed calls.
        /// </summary>
        private bool agreementSave;

        protected override void Awake()
        {
            base.Awake();

            if (!initialized)
            {
                initialized = true;
                InitializeAnalytics();
            }
        }

        public async void InitializeAnalytics()
        {
            // IsDemo chooses the services environment name, production-demo or production.
            var options = new InitializationOptions().SetEnvironmentName(ReferenceSingleton<AssetsReference>.instance.GameController.IsDemo ? "production-demo" : "production");
            await UnityServices.InitializeAsync(options);
            // Runs only after InitializeAsync completes, so any StartDataCollection call happens
            // on initialised services.
            VerifyConsent();
        }

        public void VerifyConsent()
        {
            // A missing key or a stored false both leave collection unstarted here.
            if (saveSystem.HasAgreementSaveKey())
            {
                if (saveSystem.LoadAgreement())
                {
                    ConsentGiven();
                }
            }
        }

        public void StarShardsPerAreaAnalytics(bool endOfBattleStateCalling)
        {
            // Unlike the battle events, this one checks the stored consent itself and returns when
            // it is missing or false.
            if (!saveSystem.HasAgreementSaveKey())
            {
                return;
            }

            if (!saveSystem.LoadAgreement())
            {
                return;
            }

            var eventName = "StarShardsPerArea";
            // The area index is one less unless called from the end-of-battle state: with
            // CurrentAreaIndex 3 it records 3 from that state and 2 otherwise. Earned shards are
            // computed as spent plus CurrentGold, so 40 spent and 10 gold gives 50.
            var customData = new Dictionary<string, object>
            {
                { characterParameter, playerData.CurrentCharacter.CharacterName },
                { areaIndexParameter, mapHandler.CurrentAreaIndex - (endOfBattleStateCalling ? 0 : 1) },
                { "StarShardsSpent", playerData.StarShardsSpentAmount },
                { "StarShardsEarned", playerData.StarShardsSpentAmount + playerData.CurrentGold },
            };

            AnalyticsService.Instance.CustomData(eventName, customData);
            AnalyticsService.Instance.Flush();
            Debug.Log("===== Star Shards Per Area Analytics Flushed =====");
        }

        public void BattleEndedAnalytics(bool victory)
        {
            var eventName = "BattleEnded";

            // In demo mode the event is named BattleEndedDemo and carries only victory, character
            // and package.
            if (ReferenceSingleton<AssetsReference>.instance.GameController.IsDemo)
            {
                eventName += "Demo";
            }

            var customData = new Dictionary<string, object>
            {
                { "BattleVictory", victory },
                { characterParameter, playerData.CurrentCharacter.CharacterName },
                { battlePackageParameter, GetBattlePackage() }
            };

            if(!ReferenceSingleton<AssetsReference>.instance.GameController.IsDemo)
            {
                customData.Add(areaIndexParameter, mapHandler.CurrentAreaIndex);
                customData.Add(difficultyLevelParameter, GetDifficultyLevelString());
                customData.Add("Anomaly", GetAnomalyLevel());
                customData.Add("Astrea", GetAstreaLevel());
            }

            AnalyticsService.Instance.CustomData(eventName, customData);

            // Only a victory is flushed at once; a defeat is recorded without an explicit Flush.
            if (victory)
            {
                AnalyticsService.Instance.Flush();
                Debug.Log("===== Battle Ended Analytics Flushed =====");
            }
        }

        public void PlayerLostHeartOnBattleAnalytics()
        {
            // Same fields and demo naming as BattleEndedAnalytics, but this event is always
            // flushed.
            var eventName = "PlayerLostHeartBattle";

            if (ReferenceSingleton<AssetsReference>.instance.GameController.IsDemo)
            {
                eventName += "Demo";
            }

            var customData = new Dictionary<string, object>
            {
                { characterParameter, playerData.CurrentCharacter.CharacterName },
                { battlePackageParameter, GetBattlePackage() }
            };

            if(!ReferenceSingleton<AssetsReference>.instance.GameController.IsDemo)
            {
                customData.Add(areaIndexParameter, mapHandler.CurrentAreaIndex);
                customData.Add(difficultyLevelParameter, GetDifficultyLevelString());
                customData.Add("Anomaly", GetAnomalyLevel());
                customData.Add("Astrea", GetAstreaLevel());
            }

            AnalyticsService.Instance.CustomData(eventName, customData);
            AnalyticsService.Instance.Flush();
            Debug.Log("===== Player Lost Heart On Battle Analytics Flushed =====");
        }

        public void ConsentGiven()
        {
            AnalyticsService.Instance.StartDataCollection();
            Debug.Log("===== Analytics Service Started Data Collection =====");
        }

        public void ConsentRefused()
        {
            AnalyticsService.Instance.StopDataCollection();
            Debug.Log("===== Analytics Service Stopped Data Collection =====");
        }

        /// <summary>
        /// Must be called with true before the save file is deleted and with false afterwards, so
        /// the consent answer survives an erase; calling with false first writes whatever
        /// agreementSave holds, false by default.
        /// </summary>
        public void EraseSaveButtonPressed(bool beforeDeleteFile)
        {
            if (beforeDeleteFile)
            {
                agreementSave = saveSystem.LoadAgreement();
            }
            else
            {
                saveSystem.SaveAgreement(agreementSave);
            }
        }

        public int GetAnomalyLevel()
        {
            var anomalyLevel = playerData.CurrentCharacterCurrentAnomalyLevel;
            // A value of -1 is reported as 0, so 3 stays 3 and -1 becomes 0.
            if(anomalyLevel == -1)
            {
                anomalyLevel = 0;
            }

            return anomalyLevel;
        }

        private int GetAstreaLevel()
        {
            var astreaLevel = playerData.CurrentCharacterCurrentAstreaLevel;
            if(astreaLevel == -1)
            {
                astreaLevel = 0;
            }

            return astreaLevel;
        }

        public string GetDifficultyLevelString()
        {
            // Anomaly level 2 and Astrea level -1 give "An2/As0".
            return $"An{GetAnomalyLevel()}/As{GetAstreaLevel()}";
        }


        /// <summary>
        /// The checks run in order, so the Astrea second phase flag wins over any custom event, and
        /// a Meissa or corrupted chest setup wins over the current node's own package.
        /// </summary>
        public string GetBattlePackage()
        {
            if (playerData.AstreaFirstPhaseDefeatedStartBattleOnAstreaSecondPhase)
            {
                return "AstreaSecondPhase";
            }

            if(mapHandler.CurrentCustomEventSetup is MeissaBattleCustomEventSetup)
            {
                return "MeissaBattle";
            }

            if (mapHandler.CurrentCustomEventSetup is CorruptedChestBattleCustomEventSetup)
            {
                return "CorruptedChest";
            }

            return mapHandler.CurrentNodeData.BattlePackage;
        }
    }
}
