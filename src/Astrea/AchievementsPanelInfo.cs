/*
 * Builds one achievements section: a title plus one pooled AchievementInstance row per given
 * achievement under content. A null character means the general section, titled with the localized
 * neutral label. A character titles it with its localized name, or with placeholders when it is
 * the hidden character and still locked. Refresh reapplies title and row texts and requires
 * Initialize to have run, since it walks the stored row array.
 */
using TMPro;
using UnityEngine;
using System.Collections.Generic;

namespace Astrea {
    public class AchievementsPanelInfo : MonoBehaviour {
        [SerializeField]
        private AchievementInstance achievementInstancePrefab;
        [SerializeField]
        private TextMeshProUGUI titleTMP;
        [SerializeField]
        private Transform content;
        [SerializeField]
        private Character hiddenCharacter;

        private AchievementInstance[] achievementInstanceArray;
        private int unlockedCount;
        private int totalAchievements;
        private bool isCharacter;

        private Character character;

        public void Initialize(Character character, List<AchievementData> achievementDataList) {
            this.character = character;
            SetTitle(character);
            Populate(achievementDataList);
        }

        /// <summary>
        /// Counts are reset on each call, e.g. five entries with two unlocked give unlockedCount 2
        /// and totalAchievements 5.
        /// </summary>
        private void Populate(List<AchievementData> achievementDataList) {
            unlockedCount = 0;
            totalAchievements = 0;
            achievementInstanceArray = new AchievementInstance[achievementDataList.Count];
            for (int i = 0; i < achievementDataList.Count; i++) {
                var obj = ReferenceSingleton<PoolHandler>.Instance.GetObject(achievementInstancePrefab.name, content);
                achievementInstanceArray[i] = obj.GetComponent<AchievementInstance>();
                achievementInstanceArray[i].Initialize(achievementDataList[i]);
                if (achievementDataList[i].IsUnlocked()) {
                    ++unlockedCount;
                }
                ++totalAchievements;
            }
        }

        private void SetTitle(Character character) {
            if (character) {
                isCharacter = true;
                titleTMP.text = character.LocalizedCharacterName ?? "";
                // The placeholder applies only to the configured hidden character, and only while
                // its progression reports it locked.
                if (hiddenCharacter == character && !character.CharacterProgression.CharacterUnlocked) {
                    titleTMP.text = "??????";
                }
            }
            else {
                isCharacter = false;
                titleTMP.text = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedNeutral() ?? "";
            }
        }

        public void Refresh() {
            SetTitle(character);
            for(int i = 0; i < achievementInstanceArray.Length; i++) {
                achievementInstanceArray[i].InitializeNameAndDescriptionWithHiddenCheck();
            }
        }
    }
}
