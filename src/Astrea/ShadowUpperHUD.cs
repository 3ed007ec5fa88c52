using DG.Tweening;
using GalreNia.Variables;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    /// <summary>
    /// The upper HUD shadow. Its color shifts between the node and map tints, and it hides during
    /// reward panels except on the map.
    /// </summary>
    public class ShadowUpperHUD : ShadowUpper
    {
        [Header("Components")]
        [SerializeField] private Image shadowImage = null;

        [Header("Colors")]
        [SerializeField] private ColorReference shadowUpperHUDNodeColor = null;
        [SerializeField] private ColorReference shadowUpperHUDMapColor = null;
        [SerializeField] private FloatReference shadowUpperHUDTransitionDuration = null;

        /// <summary>
        /// While a reward panel is open, the shadow may only show on the map.
        /// </summary>
        private bool canShowOnlyOnMap = false;
        private bool isOnMap = false;

        #region Set Colors

        public void SetNodeShadowColor()
        {
            // Each call starts a new color tween over the configured duration.
            shadowImage.DOColor(shadowUpperHUDNodeColor.Value, shadowUpperHUDTransitionDuration.Value);
        }

        public void SetMapShadowColor()
        {
            shadowImage.DOColor(shadowUpperHUDMapColor.Value, shadowUpperHUDTransitionDuration.Value);
        }

        #endregion

        public void Show()
        {
            fadeCanvasGroup.Fade(true);
        }

        public void Hide()
        {
            fadeCanvasGroup.Fade(false);
        }

        #region Events - Map Handler

        public override void OnToggleMap(bool value)
        {
            isOnMap = value;

            if (value)
            {
                SetMapShadowColor();
                Show();
            }
            else
            {
                SetNodeShadowColor();

                // Leaving the map during a reward panel hides the shadow again. Otherwise it stays
                // shown with the node color.
                if (canShowOnlyOnMap)
                {
                    Hide();
                }
            }
        }

        public override void OnGoToMap()
        {
            // Unlike OnToggleMap, this always shows the shadow, even during a reward panel.
            isOnMap = true;
            SetMapShadowColor();
            Show();
        }

        #endregion

        #region Events

        #region Special Rewards

        // Dice Reward
        public void OnInitializedDiceRewardPanel()
        {
            canShowOnlyOnMap = true;

            // On the map the shadow stays up, and OnToggleMap hides it once the map closes.
            if (isOnMap)
            {
                // No need to set anything. Shadow upper will react accordingly when player goes to the map or leaves the map
                return;
            }

            Hide();
        }

        public void OnEndedDiceRewardPanel()
        {
            canShowOnlyOnMap = false;
            // The shadow is shown unconditionally when the reward ends, whatever its earlier
            // state.
            Show();
        }

        // Companion Reward
        public void OnInitializedCompanionRewardPanel()
        {
            canShowOnlyOnMap = true;

            if (isOnMap)
            {
                // No need to set anything. Shadow upper will react accordingly when player goes to the map or leaves the map
                return;
            }

            Hide();
        }

        public void OnEndedCompanionRewardPanel()
        {
            canShowOnlyOnMap = false;
            Show();
        }


        // Omen Reward
        public void OnInitializedOmenRewardPanel()
        {
            canShowOnlyOnMap = true;

            if (isOnMap)
            {
                // No need to set anything. Shadow upper will react accordingly when player goes to the map or leaves the map
                return;
            }

            Hide();
        }

        public void OnEndedOmenRewardPanel()
        {
            canShowOnlyOnMap = false;
            Show();
        }

        #endregion
        #endregion
    }
}
