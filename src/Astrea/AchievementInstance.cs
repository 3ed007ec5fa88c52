/*
 * Shows one achievement as a list row: Initialize stores the data and fills the icon, name and
 * description. A hidden achievement gets placeholders and the lock sprite instead. After a
 * language change, InitializeNameAndDescriptionWithHiddenCheck rewrites the texts but leaves
 * hidden rows on their placeholders; it needs Initialize to have run first.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea {
    public class AchievementInstance : MonoBehaviour {
        [SerializeField]
        private TextMeshProUGUI nameTMP;
        [SerializeField]
        private TextMeshProUGUI descriptionTMP;
        [SerializeField]
        private Image icon;
        [SerializeField]
        private Sprite lockSprite;
        [SerializeField]
        private RectTransform panel;
        private AchievementData achievementData;

        public void Initialize(AchievementData achievementData) {
            this.achievementData = achievementData;

            if (achievementData.IsHidden()) {
                nameTMP.text = "??????";
                descriptionTMP.text = "??????";
                icon.sprite = lockSprite;
            }
            else {
                if (achievementData.IsUnlocked()) {
                    icon.sprite = achievementData.AchievementSprite;
                }
                else {
                    icon.sprite = lockSprite;
                }
                InitializeNameAndDescription();
            }
        }

        public void InitializeNameAndDescriptionWithHiddenCheck() {
            if (achievementData.IsHidden()) {
                return;
            }

            InitializeNameAndDescription();
        }

        private void InitializeNameAndDescription() {
            nameTMP.text = achievementData.GetName();
            descriptionTMP.text = achievementData.GetDescription();
            // Rebuilds the panel layout at once so its size matches the new text lengths within
            // this frame.
            LayoutRebuilder.ForceRebuildLayoutImmediate(panel);
        }
    }
}
