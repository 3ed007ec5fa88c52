/*
 * Defines an achievement as a configurable asset whose inspector toggles decide how its localized
 * name and description keys are built. They also set whether a character, extra numbers or a
 * custom description object shape the text, and which save key it uses. The unlocked state lives
 * only at runtime: LoadAchievementUnlocked fills it from the achievements list's saved keys.
 * Unlock sets it after demo, mod, character and custom checks, saves it through the save system,
 * then mirrors it to Steam when Steam is initialized. IsUnlocked also reports true when any linked
 * achievement is unlocked, and IsHidden defers to an optional handler asset.
 */
using UnityEngine;
using Steamworks;
using NaughtyAttributes;
using System.Collections.Generic;
using UnityEngine.Events;

namespace Astrea {
    [CreateAssetMenu(fileName = "AchievementData", menuName = "Data/Achievements/Achievement")]
    public class AchievementData : ScriptableObject {
        [SerializeField]
        private string id;
        [SerializeField]
        private string unlockedId;
        [SerializeField]
        private bool enableCustomSaveKey;
        [SerializeField]
        private Sprite achievementSprite;
        public Sprite AchievementSprite => achievementSprite;
        [SerializeField]
        private bool enableCustomName;
        [SerializeField]
        private bool useDifferentIDDescriptionOnName;
        [SerializeField]
        private bool enableCustomDescription;
        [SerializeField]
        [ShowIf(nameof(enableAchievementDataCustomDescription))]
        private AchievementDataCustomDescription achievementDataCustomDescription;
        /// <summary>
        /// Shared visibility condition for the custom description object, because custom naming,
        /// custom description and custom save key all call into that same object.
        /// </summary>
        bool enableAchievementDataCustomDescription {
            get {
                return enableCustomDescription || enableCustomName || enableCustomSaveKey;
            }
        }
        [SerializeField]
        private bool enableDifferentIDForDescription;
        [SerializeField]
        [ShowIf(nameof(enableDifferentIDForDescription))]
        private string differentIDForDescription;
        [SerializeField]
        private bool enableAchievementVariableAmount;
        [SerializeField]
        [ShowIf(nameof(enableAchievementVariableAmount))]
        private int achievementVariableAmount;
        public int AchievementVariableAmount => achievementVariableAmount;
        [SerializeField]
        private bool enableSecondAchievementVariableAmount;
        [SerializeField]
        [ShowIf(nameof(enableSecondAchievementVariableAmount))]
        private int achievementSecondVariableAmount;
        public int AchievementSecondVariableAmount => achievementSecondVariableAmount;
        [SerializeField]
        private bool enableCharacter;
        [SerializeField]
        [ShowIf(nameof(enableCharacter))]
        private Character character;
        [SerializeField]
        [ShowIf(nameof(enableCharacter))]
        private bool currentCharacterCheck;
        [SerializeField]
        [ShowIf(nameof(currentCharacterCheck))]
        private PlayerData playerData;
        [SerializeField]
        private bool enableAchievementDataHiddenHandler;
        [SerializeField]
        [ShowIf(nameof(enableAchievementDataHiddenHandler))]
        private AchievementDataHiddenHandler achievementDataHiddenHandler;
        [SerializeField]
        private bool enableCanBeUnlockedUsingOtherAchievements;
        [SerializeField]
        [ShowIf(nameof(enableCanBeUnlockedUsingOtherAchievements))]
        private List<AchievementData> canBeUnlockedUsingOtherAchievementsList;
        /// <summary>
        /// Not serialized into the asset, so its value comes only from SetUnlocked calls at
        /// runtime; ShowNonSerializedField just exposes it in the inspector.
        /// </summary>
        [System.NonSerialized]
        [ShowNonSerializedField]
        private bool Unlocked;
        public void SetUnlocked(bool value) {
            Unlocked = value;
        }
        /// <summary>
        /// Returns true as soon as any achievement in the linked list reports unlocked, checked
        /// recursively through their own lists. The own flag decides only if none does or the
        /// option is off. Example: with a list of two where the second is unlocked, this returns
        /// true even while Unlocked is false.
        /// </summary>
        public bool IsUnlocked() {
            if (enableCanBeUnlockedUsingOtherAchievements) {
                for (int i = 0; i < canBeUnlockedUsingOtherAchievementsList.Count; i++) {
                    if (canBeUnlockedUsingOtherAchievementsList[i].IsUnlocked()) {
                        return true;
                    }
                }
            }
            return Unlocked;
        }
        [Header("Percentage Progression")]
        [SerializeField]
        private bool dontCountTowardsPercentageProgression;
        public bool DontCountTowardsPercentageProgression => dontCountTowardsPercentageProgression;
        /// <summary>
        /// The name key is the chosen id plus "_N", e.g. id "ach01" gives "ach01_N".
        /// useDifferentIDDescriptionOnName switches to differentIDForDescription regardless of
        /// enableDifferentIDForDescription.
        /// </summary>
        public string GetName() {
            if (enableCustomName) {
                return achievementDataCustomDescription.GetName(string.Concat(useDifferentIDDescriptionOnName ? differentIDForDescription : id, "_N"));
            }
            return GetLocalizedString(string.Concat(useDifferentIDDescriptionOnName ? differentIDForDescription : id, "_N"));
        }
        public string GetDescription() {
            string characterName = "";

            // With a character set, the text is prefixed by its localized name, a localized colon
            // and a localized space, so the separator follows the current language.
            if (enableCharacter) {
                characterName = character.LocalizedCharacterName + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedColon() + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace();
            }

            return characterName + GetDescriptionWithModifications();
        }

        /// <summary>
        /// Branches are tried in a fixed order: the custom description object, then
        /// differentIDForDescription, then id plus "_D". Inside each, the two-number form wins over
        /// the one-number form. With the custom object, "_D" is appended even to the different id,
        /// while the plain different-id branch uses differentIDForDescription as the full key.
        /// </summary>
        private string GetDescriptionWithModifications() {
            if (enableCustomDescription) {
                if (enableAchievementVariableAmount) {
                    return achievementDataCustomDescription.GetDescription(string.Concat(enableDifferentIDForDescription ? differentIDForDescription : id, "_D"), achievementVariableAmount);
                }
                return achievementDataCustomDescription.GetDescription(string.Concat(enableDifferentIDForDescription ? differentIDForDescription : id, "_D"));
            }
            if (enableDifferentIDForDescription) {
                // The two-number form passes both amounts whether or not
                // enableAchievementVariableAmount is set, so the first amount is whatever value is
                // serialized.
                if (enableSecondAchievementVariableAmount) {
                    // Smart.Format fills indexed placeholders, e.g. a localized "{0} of {1}" with
                    // amounts 5 and 10 becomes "5 of 10".
                    return UnityEngine.Localization.SmartFormat.Smart.Format(GetLocalizedString(differentIDForDescription), achievementVariableAmount, achievementSecondVariableAmount);
                }
                if (enableAchievementVariableAmount) {
                    return UnityEngine.Localization.SmartFormat.Smart.Format(GetLocalizedString(differentIDForDescription), achievementVariableAmount);
                }
                return GetLocalizedString(differentIDForDescription);
            }
            if (enableSecondAchievementVariableAmount) {
                return UnityEngine.Localization.SmartFormat.Smart.Format(GetLocalizedString(string.Concat(id, "_D")), achievementVariableAmount, achievementSecondVariableAmount);
            }
            if (enableAchievementVariableAmount) {
                return UnityEngine.Localization.SmartFormat.Smart.Format(GetLocalizedString(string.Concat(id, "_D")), achievementVariableAmount);
            }
            return GetLocalizedString(string.Concat(id, "_D"));
        }

        private string GetLocalizedString(string stringID) {
            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(stringID);
        }
        /// <summary>
        /// With a custom save key the custom object derives it from id; otherwise id is the key.
        /// The same key is written on unlock and looked up on load, so changing one path without
        /// the other stops saved unlocks from matching.
        /// </summary>
        protected string GetSaveKey() {
            if (enableCustomSaveKey) {
                return achievementDataCustomDescription.GetSaveKey(id);
            }
            return id;
        }
        [Header("Save System")]
        [SerializeField]
        protected SaveSystem saveSystem;
        [Header("Achievement List")]
        [SerializeField]
        private AchievementsList achievementsList;
        [Header("Demo")]
        [SerializeField]
        private GameController gameController;
        /// <summary>
        /// Guards run in order and any failure returns before state changes: demo build, mods
        /// enabled, already unlocked (including through linked achievements), character mismatch,
        /// then the subclass hook. saveAndStoreCache is forwarded to the save system unchanged.
        /// </summary>
        public void Unlock(bool saveAndStoreCache = true) {
            if (gameController.IsDemo) {
                return;
            }
            if (gameController.IsModEnabled) {
                return;
            }
            if (IsUnlocked()) {
                return;
            }
            if (!CharacterCheck()) {
                return;
            }

            if(!UnlockCustomRequirementCheck()) {
                return;
            }

            // Local state and save are updated before Steam is touched, so the unlock holds even
            // when Steam is unavailable.
            SetUnlocked(true);
            saveSystem.SaveAchievementUnlocked(GetSaveKey(), saveAndStoreCache);
            Debug.Log("********* Achievement Unlocked: " + GetName() + " *********");
            // Runs after the flag is set, so the list's check already sees this achievement as
            // unlocked.
            achievementsList.CheckArchOracleAchievementUnlock();
            if (!SteamManager.Initialized) {
                Debug.Log("SteamManager not initialized ");
                return;
            }

            // This first query is only logged; the next line repeats it to decide.
            Debug.Log("SteamUserStats.GetAchievement(id, out bool isAchieved): " +
                                SteamUserStats.GetAchievement(id, out bool isAchieved));
            // A false return means Steam gave no answer for this id, so nothing is set.
            if (!SteamUserStats.GetAchievement(id, out isAchieved)) {
                return;
            }
                
            Debug.Log("isAchieved: " + isAchieved);
            // Already set on Steam, so no write or upload is needed.
            if (isAchieved) {
                return;
            }

            // SetAchievement changes the local Steam stats and StoreStats then sends them to
            // Steam.
            Debug.Log("SteamUserStats.SetAchievement(id): " + SteamUserStats.SetAchievement(id));
            SteamUserStats.StoreStats();
        }
        /// <summary>
        /// Fails only when a character is configured, the current-character check is on, and the
        /// player's current character differs; every other combination passes.
        /// </summary>
        public bool CharacterCheck() {
            if (enableCharacter) {
                if (currentCharacterCheck) {
                    if (playerData.CurrentCharacter != character) {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Extension point for subclasses to add unlock conditions; the base allows every unlock.
        /// </summary>
        protected virtual bool UnlockCustomRequirementCheck() {
            return true;
        }

        /// <summary>
        /// Inspector button that removes the saved unlock under id and clears the runtime flag. It
        /// clears and uploads the Steam achievement only when Steam is initialized.
        /// </summary>
        [Button]
        private void LockWithSteamSingleAchievement() {
            saveSystem.DeleteAchievementUnlocked(id);
            SetUnlocked(false);

            if (!SteamManager.Initialized) {
                Debug.Log("SteamManager not initialized ");
                return;
            }


            SteamUserStats.ClearAchievement(id);
            SteamUserStats.StoreStats();
        }

        public void LockNoSteamAllAchievements() {
        }
        public void UnlockEditorNoSteam() {
        }
        [Button]
        public void UnlockEditor() {
        }

        /// <summary>
        /// The handler is consulted only when enabled; otherwise the achievement is never hidden.
        /// </summary>
        public bool IsHidden() {
            return enableAchievementDataHiddenHandler && achievementDataHiddenHandler.IsHidden();
        }

        /// <summary>
        /// The saved state overwrites any runtime value: unlocked exactly when the list's saved
        /// keys contain this save key. A null GameInitializer still sets the flag but skips the
        /// Steam sync.
        /// </summary>
        public void LoadAchievementUnlocked(GameInitializer gameInitializer) {
            bool tempUnlock = achievementsList.UnlockedAchievements.Contains(GetSaveKey());
            SetUnlocked(tempUnlock);

            if (Unlocked) {
                if (!gameInitializer) {
                    return;
                }

                // Deferred three frames; if SteamManager is still not initialized by then, the
                // sync is dropped for this load rather than retried.
                gameInitializer.InvokeAfterMultipleFrames(3, () => {
                    if (!SteamManager.Initialized) {
                        Debug.Log("SteamManager not initialized ");
                        return;
                    }

                    Debug.Log("SteamManager Initialized!! ");


                    bool isAchieved;
                    Debug.Log("SteamUserStats.GetAchievement(id, out bool isAchieved): " +
                                        SteamUserStats.GetAchievement(id, out isAchieved));
                    if (!SteamUserStats.GetAchievement(id, out isAchieved)) {
                        return;
                    }

                    Debug.Log("isAchieved: " + isAchieved);
                    if (isAchieved) {
                        return;
                    }

                    Debug.Log("SteamUserStats.SetAchievement(id): " + SteamUserStats.SetAchievement(id));
                    SteamUserStats.StoreStats();
                });
            }
        }
    }
}
