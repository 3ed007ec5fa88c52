/*
 * Builds the achievements tab: one general panel from achievementsList.achievementDatas, then one
 * panel per character entry, all pooled under contentTransform, plus an unlocked-over-total
 * counter. OnInitializeGameStatsAndCompendium must run before OnLanguageChanged has panels to
 * refresh. The language handler rewrites texts and reapplies the counter's layout spacing.
 * Switching tabs only enables or disables the Canvas component, so the panels stay built while
 * hidden.
 */
using TMPro;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Steamworks;

namespace Astrea {
    public class CanvasAchievements : MonoBehaviour {
        [Header("Components")]
        [SerializeField]
        private TextMeshProUGUI unlockedTMP;
        [SerializeField]
        private AchievementsPanelInfo achievementsPanelInfoPrefab;
        [SerializeField]
        private AchievementsList achievementsList;
        [SerializeField]
        private Transform contentTransform;
        [SerializeField]
        private Scrollbar scrollbar;
        [SerializeField]
        private GameObject rootGameStatsPanel;
        [SerializeField]
        private Canvas achievementsCanvas;
        [SerializeField]
        private HorizontalLayoutGroup unlockedAchievementPanelHorizontalLayoutGroup;

        List<AchievementsPanelInfo> achievementsPanels = new List<AchievementsPanelInfo>();
        private float spacingDefault;

        public void OnInitializeGameStatsAndCompendium() {
            Populate();
            rootGameStatsPanel.SetActive(true);
            gameObject.SetActive(true);

            // The scroll reset is deferred one frame so it applies after the newly added panels
            // exist in the layout.
            this.InvokeAfterFrame(() => {
                scrollbar.size = 0f;
                scrollbar.value = 1f;
            });
        }

        public void OnLanguageChanged() {
            InitializeAchievementInstanceNameAndDescription();
            UpdateUnlockedAchievementPanelHorizontalLayoutGroupSpacing();
        }

        /// <summary>
        /// Caches the inspector spacing so it can be restored after a language that zeroes it.
        /// </summary>
        private void Awake() {
            spacingDefault = unlockedAchievementPanelHorizontalLayoutGroup.spacing;
        }

        private void Populate() {
            // The panel list is replaced on each call, and index 0 is always the general panel
            // with no character.
            achievementsPanels = new List<AchievementsPanelInfo>();
            var obj = ReferenceSingleton<PoolHandler>.Instance.GetObject(achievementsPanelInfoPrefab.name, contentTransform);
            achievementsPanels.Add(obj.GetComponent<AchievementsPanelInfo>());
            achievementsPanels[0].Initialize(null, achievementsList.achievementDatas);
            var characterAchievements = achievementsList.characterAchievementDataList;

            for (int i = 0; i < characterAchievements.Count; i++) {
                var c = characterAchievements[i];
                obj = ReferenceSingleton<PoolHandler>.Instance.GetObject(achievementsPanelInfoPrefab.name, contentTransform);
                achievementsPanels.Add(obj.GetComponent<AchievementsPanelInfo>());
                achievementsPanels[achievementsPanels.Count - 1].Initialize(c.character, c.achievementDatas);
            }

            // Counter text, e.g. 12 unlocked of 40 gives "12/40".
            unlockedTMP.text = string.Format("{0}/{1}", achievementsList.GetAchievementsUnlockedAmount(), achievementsList.GetTotalAchievementsAmount());

            UpdateUnlockedAchievementPanelHorizontalLayoutGroupSpacing();
        }

        private void UpdateUnlockedAchievementPanelHorizontalLayoutGroupSpacing() {
            // Languages flagged by LanguagesIndexes.IsIgnoreSpacingOnSomeUI get zero spacing;
            // others get the cached default.
            unlockedAchievementPanelHorizontalLayoutGroup.spacing = LanguagesIndexes.IsIgnoreSpacingOnSomeUI() ? 0 : spacingDefault;
        }

        private void InitializeAchievementInstanceNameAndDescription() {
            for (int i = 0; i < achievementsPanels.Count; i++) {
                achievementsPanels[i].Refresh();
            }
        }

        public void AchievementsTabPressed() {
            // Toggling the Canvas component hides or shows the tab without deactivating its
            // GameObject.
            achievementsCanvas.enabled = true;
        }

        public void OtherTabPressed() {
            achievementsCanvas.enabled = false;
        }
    }
}
