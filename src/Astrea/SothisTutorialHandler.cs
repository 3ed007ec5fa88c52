using TMPro;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// First-battle tutorial of a new Sothis run: GameStateManager spawns it and holds the battle
    /// back; it highlights the soul heat gauge and shows a tooltip, and once the player closes the
    /// tooltip it starts the battle and removes itself.
    /// </summary>
    public class SothisTutorialHandler : HighlightHandler
    {
        #region Variables
        #region Inspector
        [Header("Soul Heat Highlight")]
        [SerializeField] private float centerX;
        [SerializeField] private float centerY;
        [SerializeField] private float circleSizeX;
        [SerializeField] private float circleSizeY;
        [SerializeField] private float highlightThreshold = 0.1f;
        [SerializeField] private float hiddenThreshold = 20f;

        [Header("Tooltip")]
        [SerializeField] private GameObject tooltipGameObject;
        [SerializeField] private TMP_Text tooltipText;
        [SerializeField] private string tooltipID;
        #endregion
        #region Private
        private bool tooltipShowed;
        #endregion
        #endregion Variables

        #region Methods
        #region Lifetime
        private void Update()
        {
            InputManager inputManager = ReferenceSingleton<InputManager>.Instance;

            if (tooltipShowed && inputManager.IsJoystickBeingUsed && inputManager.GetSelectButtonDown())
            {
                CloseTooltip();
            }
        }
        #endregion
        #region Public
        /// <summary>
        /// Opens the highlight from fully hidden onto the gauge, then shows the tooltip.
        /// </summary>
        public void PlayHighlightAnimationAndShowTooltip()
        {
            highlightSpriteRenderer.SetRendererFloat(mpb, "_Threshold", hiddenThreshold);
            highlightSpriteRenderer.SetRendererFloat(mpb, "_CenterX", centerX);
            highlightSpriteRenderer.SetRendererFloat(mpb, "_CenterY", centerY);
            highlightSpriteRenderer.SetRendererFloat(mpb, "_CircleSizeX", circleSizeX);
            highlightSpriteRenderer.SetRendererFloat(mpb, "_CircleSizeY", circleSizeY);

            HighLightAnimation("_Threshold", highlightThreshold, () =>
            {
                tooltipText.SetText(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(tooltipID));
                tooltipGameObject.SetActive(true);
                tooltipShowed = true;
            });
        }

        /// <summary>
        /// The tooltip's close button.
        /// </summary>
        public void OnCloseTooltipButtonPressed()
        {
            if (tooltipShowed)
            {
                CloseTooltip();
            }
        }
        #endregion Public
        #region Private
        /// <summary>
        /// GameStateManager cleared its tutorial flag when the highlight began, so this second
        /// InitializeBattle starts the battle.
        /// </summary>
        private void CloseTooltip()
        {
            tooltipShowed = false;
            tooltipGameObject.SetActive(false);

            HighLightAnimation("_Threshold", hiddenThreshold, () =>
            {
                ReferenceSingleton<GameStateManager>.Instance.InitializeBattle();
                Destroy(gameObject);
            });
        }
        #endregion Private
        #endregion Methods
    }
}
