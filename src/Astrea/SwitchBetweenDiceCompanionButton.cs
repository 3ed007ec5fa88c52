using GalreNia.Events;
using NaughtyAttributes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    /// <summary>
    /// Button that switches the sentinel cards between showing the sentinels and showing their
    /// dice. Its label, icon and tooltip name the view a press switches to.
    /// </summary>
    public class SwitchBetweenDiceCompanionButton : MonoBehaviour
    {
        #region Variables
        [Header("Show Dice")]
        [SerializeField] private Sprite showDiceIcon;
        [SerializeField] private string showDiceID;
        [SerializeField] private ButtonDescriptionData showDiceButtonDescriptionData;

        [Header("Show Sentinel")]
        [SerializeField] private Sprite showSentinelIcon;
        [SerializeField] private string showSentinelID;
        [SerializeField] private ButtonDescriptionData showSentinelButtonDescriptionData;

        [Header("Components")]
        [SerializeField] private Button button;
        [SerializeField] private TextMeshProUGUI buttonText;
        [SerializeField] private Image buttonIconImage;
        [SerializeField] private MouseOverButtons mouseOverButtons;

        [Header("Events")]
        [Tooltip("Raised on press: true to show the sentinels, false to show their dice.")]
        [SerializeField] private BoolEvent OnShowSentinelsEvent;

        [ShowNonSerializedField] private bool showsDice;
        #endregion

        #region Methods
        private void Awake()
        {
            button.onClick.AddListener(SwitchBetweenDiceCompanionButtonPressed);
        }

        /// <summary>
        /// The cards show the sentinels, so a press shows their dice.
        /// </summary>
        public void SetToShowDice()
        {
            SetShowsDice(true);
        }

        /// <summary>
        /// The cards show the dice, so a press shows the sentinels.
        /// </summary>
        public void SetToShowSentinel()
        {
            SetShowsDice(false);
        }

        /// <summary>
        /// A press from the gamepad, going through the button like a click.
        /// </summary>
        public void PressButton()
        {
            if (!button.interactable || !button.gameObject.activeInHierarchy) return;

            button.onClick.Invoke();
        }

        private void SwitchBetweenDiceCompanionButtonPressed()
        {
            OnShowSentinelsEvent.Raise(!showsDice);
            SetShowsDice(!showsDice);
        }

        private void SetShowsDice(bool value)
        {
            showsDice = value;

            buttonText.SetText(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(value ? showDiceID : showSentinelID));
            buttonIconImage.sprite = value ? showDiceIcon : showSentinelIcon;
            mouseOverButtons.SetButtonDescriptionData(value ? showDiceButtonDescriptionData : showSentinelButtonDescriptionData);
        }
        #endregion
    }
}
