/*
 * Toggle button for the two sentinel shop views. Each press swaps its label, icon and hover
 * description to the other view's and flips showingSentinelUpgrade. The content is chosen from the
 * flag's value before the flip, so after a press a true flag means the button now offers the
 * upgrade view. Start makes the first press itself.
 */
using NaughtyAttributes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    public class SwitchBetweenSentinelUpgradeAndNewSentinelButton : MonoBehaviour
    {
        #region Variables
        #region Inspector
        [Header("New Sentinel")]
        [SerializeField] private Sprite newSentinelIcon;
        [SerializeField] private string newSentinelID;
        [SerializeField] private ButtonDescriptionData newSentinelButtonDescriptionData;

        [Header("Sentinel Upgrade")]
        [SerializeField] private Sprite sentinelUpgradeIcon;
        [SerializeField] private string sentinelUpgradeID;
        [SerializeField] private ButtonDescriptionData sentinelUpgradeButtonDescriptionData;

        [Header("Components")]
        [SerializeField] private TextMeshProUGUI buttonText;
        [SerializeField] private Image buttonIconImage;

        [SerializeField] private MouseOverButtons mouseOverButtons;

        [SerializeField] private GameObject shuffleSentinelButton;
        #endregion

        #region Private
        /// <summary>
        /// Starts false, so the press in Start leaves it true with the upgrade label showing.
        /// </summary>
        [ShowNonSerializedField] private bool showingSentinelUpgrade;
        #endregion
        #endregion Variables

        #region Properties
        public bool ShowingSentinelUpgrade => showingSentinelUpgrade;
        #endregion Properties

        #region Methods
        private void Start()
        {
            SwitchBetweenDiceCompanionButtonPressed(true);
        }
        public void SwitchBetweenDiceCompanionButtonPressed(bool initialize)
        {
            string currentID = showingSentinelUpgrade ? newSentinelID : sentinelUpgradeID;
            buttonText.SetText(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(currentID));
            
            buttonIconImage.sprite = showingSentinelUpgrade ? newSentinelIcon : sentinelUpgradeIcon;
            
            // Rebuilds the layout now so the button resizes to the new text within the same frame.
            UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(buttonText.rectTransform);

            mouseOverButtons.SetButtonDescriptionData(showingSentinelUpgrade ? newSentinelButtonDescriptionData : sentinelUpgradeButtonDescriptionData);

            // On a player press, the hover description is refreshed by leaving and re-entering the
            // hover; initialization skips this.
            if(!initialize)
            {
                mouseOverButtons.OnMouseExit();
                mouseOverButtons.OnMouseOver();
            }

            // The shuffle button ends up active exactly when the flag flips to true, while the
            // button offers the upgrade view.
            shuffleSentinelButton.gameObject.SetActive(!showingSentinelUpgrade);

            showingSentinelUpgrade = !showingSentinelUpgrade;
        }
        #endregion Methods
    }
}
