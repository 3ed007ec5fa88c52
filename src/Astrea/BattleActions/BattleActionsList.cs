/*
 * Resolves battle actions by name from a list of BattleAction assets set in the inspector.
 * GetBattleAction normalizes the requested name and maps names changed after release to their
 * current names through a dictionary built in the constructor. It then compares the result
 * case-insensitively against each asset's name. A second pass, without the rename map or the
 * "Action" stripping, catches names the first pass misses. If both passes fail it logs an error
 * and returns null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea.BattleActions
{
    /// <summary>
    /// The constructor fills the rename table, and GetBattleAction searches the serialized
    /// battleActions list in order, so the first matching asset wins when names repeat.
    /// </summary>
    [CreateAssetMenu(fileName = "BattleActionsList", menuName = "Data/Battle/Battle Actions/Battle Actions List")]
    public class BattleActionsList : ScriptableObject
    {
        /// <summary>
        /// Keys are old names with spaces and "Action" already removed, matched case-sensitively
        /// before lowercasing. The field is not serialized, so it exists only because the
        /// constructor builds it.
        /// </summary>
        private Dictionary<string, string> actionsChangedPostReleaseDictionary;

        [Header("Battle Actions")]
        public List<BattleAction> battleActions;

        /// <summary>
        /// Example: "Player Frenzy Action" loses its spaces and "Action" to become "PlayerFrenzy",
        /// maps to "Frenzy", and lowercases to "frenzy". That matches an asset named
        /// "FrenzyAction", whose name is also compared with "Action" removed and lowercased.
        /// Replace removes every occurrence of "Action", not only a suffix.
        /// </summary>
        public BattleAction GetBattleAction(string battleActionName) {
            string tempBattleActionName = battleActionName.Replace(" ", "").Replace("Action", "");

            // ContainsKey runs before ToLower, so an old name in other casing, such as
            // "playerfrenzy", skips the mapping.
            if (actionsChangedPostReleaseDictionary.ContainsKey(tempBattleActionName)) {
                tempBattleActionName = actionsChangedPostReleaseDictionary[tempBattleActionName];
            }

            tempBattleActionName = tempBattleActionName.ToLower();

            for (int i = 0; i < battleActions.Count; i++) {
                if (tempBattleActionName == battleActions[i].name.Replace("Action", "").ToLower()) {
                    return battleActions[i];
                }
            }

            // The second pass rebuilds the search name from the original input. It keeps "Action",
            // ignores the rename map and compares with the full lowercased asset name.
            tempBattleActionName = battleActionName.Replace(" ", "").ToLower();
            for (int i = 0; i < battleActions.Count; i++) {
                if (tempBattleActionName == battleActions[i].name.ToLower()) {
                    return battleActions[i];
                }
            }
            // The log shows the second-pass search name, not the mapped one.
            Debug.LogError("Battle Action: " + battleActionName + " not found. Searching Name: " + tempBattleActionName);
            return null;
        }

        /// <summary>
        /// Runs whenever an instance is created, so every instance gets the same table.
        /// Dictionary.Add throws on a duplicate key, so each old name must appear once. Several old
        /// names may share one new name, as AutoTurret and AreaCompanionAutoTurret do.
        /// </summary>
        public BattleActionsList() {
            Dictionary<string, string> battleActionNamesToChangeDictionary = new Dictionary<string, string>();
            battleActionNamesToChangeDictionary.Add("AutoTurret", "AreaSentinelAutoTurret");
            battleActionNamesToChangeDictionary.Add("EurekaHand", "Eureka");
            battleActionNamesToChangeDictionary.Add("LunarAlignmentAllHand", "LunarAlignment");
            battleActionNamesToChangeDictionary.Add("InventiveHand", "Inventive");
            battleActionNamesToChangeDictionary.Add("MarineOfferingHand", "MarineOffering");
            battleActionNamesToChangeDictionary.Add("BrightEnhancementHand", "BrightEnhancement");
            battleActionNamesToChangeDictionary.Add("AmplifyHand", "Amplify");
            battleActionNamesToChangeDictionary.Add("InsightHand", "Insight");
            battleActionNamesToChangeDictionary.Add("PlayerForcefulStream", "ForcefulStream");
            battleActionNamesToChangeDictionary.Add("PlayerFrenzy", "Frenzy");
            battleActionNamesToChangeDictionary.Add("PlayerHammerheadWill", "HammerheadWill");
            battleActionNamesToChangeDictionary.Add("PlayerIndigoSoul", "IndigoSoul");
            battleActionNamesToChangeDictionary.Add("PlayerReefSong", "ReefSong");
            battleActionNamesToChangeDictionary.Add("EnemyWave", "Wave");
            battleActionNamesToChangeDictionary.Add("PlayerApexInstinct", "ApexInstinct");
            battleActionNamesToChangeDictionary.Add("PlayerVorpalPlate", "PlayerSelfVorpalPlate");
            battleActionNamesToChangeDictionary.Add("PlayerMoonlight", "Moonlight");
            battleActionNamesToChangeDictionary.Add("PlayerBoost", "PlayerSelfBoost");
            battleActionNamesToChangeDictionary.Add("PlayerProtection", "PlayerSelfProtection");
            battleActionNamesToChangeDictionary.Add("CosmicWisdomAllHand", "CosmicWisdom");
            battleActionNamesToChangeDictionary.Add("DarkEnlightenment", "GloomyEnlightenment");
            battleActionNamesToChangeDictionary.Add("EnemyAnchorJudgement", "AnchorJudgement");
            battleActionNamesToChangeDictionary.Add("EnemyMaelstromImpact", "MaelstromImpact");
            battleActionNamesToChangeDictionary.Add("EnemySeaRequiem", "SeaRequiem");
            battleActionNamesToChangeDictionary.Add("EnemyTwinSmash", "TwinSmash");
            battleActionNamesToChangeDictionary.Add("BloodyMoonRayEnemy", "BloodyMoonRay");
            battleActionNamesToChangeDictionary.Add("CrescentBeamEnemy", "CrescentBeam");
            battleActionNamesToChangeDictionary.Add("NewMoonRayEnemy", "NewMoonRay");
            battleActionNamesToChangeDictionary.Add("PlayerAgony", "PlayerSelfAgony");
            // The key keeps its hyphen, so only input whose hyphen survives normalization, such as
            // "Owl-Light", is redirected.
            battleActionNamesToChangeDictionary.Add("Owl-Light", "OwlLight");

            // Companion names map to the matching Sentinel names.
            battleActionNamesToChangeDictionary.Add("AreaCompanionAutoTurret", "AreaSentinelAutoTurret");
            battleActionNamesToChangeDictionary.Add("AreaCompanionBoost", "AreaSentinelBoost");
            battleActionNamesToChangeDictionary.Add("AreaCompanionDoom", "AreaSentinelDoom");
            battleActionNamesToChangeDictionary.Add("AreaCompanionEmpower", "AreaSentinelEmpower");
            battleActionNamesToChangeDictionary.Add("AreaCompanionReshape", "AreaSentinelReshape");
            battleActionNamesToChangeDictionary.Add("AreaCompanionTorment", "AreaSentinelTorment");
            battleActionNamesToChangeDictionary.Add("AreaCompanionVorpalPlate", "AreaSentinelVorpalPlate");
            battleActionNamesToChangeDictionary.Add("CompanionBoost", "SentinelBoost");
            battleActionNamesToChangeDictionary.Add("CompanionEmpower", "SentinelEmpower");
            battleActionNamesToChangeDictionary.Add("CompanionLinkBoost", "SentinelLinkBoost");
            battleActionNamesToChangeDictionary.Add("CompanionLinkEmpower", "SentinelLinkEmpower");
            battleActionNamesToChangeDictionary.Add("CompanionLinkRockPlate", "SentinelLinkRockPlate");
            battleActionNamesToChangeDictionary.Add("CompanionLinkVorpalPlate", "SentinelLinkVorpalPlate");
            battleActionNamesToChangeDictionary.Add("CompanionVorpalPlate", "SentinelVorpalPlate");
            battleActionNamesToChangeDictionary.Add("RadiantBombAreaCompanion", "AreaSentinelRadiantBomb");
            battleActionNamesToChangeDictionary.Add("RandomCompanionConfuse", "RandomSentinelConfuse");
            battleActionNamesToChangeDictionary.Add("RandomCompanionCorrupt", "RandomSentinelCorrupt");
            battleActionNamesToChangeDictionary.Add("RandomCompanionDoom", "RandomSentinelDoom");
            battleActionNamesToChangeDictionary.Add("RandomCompanionPurify", "RandomSentinelPurify");
            battleActionNamesToChangeDictionary.Add("RandomCompanionReshape", "RandomSentinelReshape");

            battleActionNamesToChangeDictionary.Add("UnstableScrapping", "EnduringScrapping");
            battleActionNamesToChangeDictionary.Add("OverloadedRepair", "EnduringRepair");

            actionsChangedPostReleaseDictionary = battleActionNamesToChangeDictionary;

            // Gives the field an empty list rather than null.
            battleActions = new List<BattleAction>();
        }
    }
}
