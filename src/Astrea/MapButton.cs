/*
 * Toggles the map by raising a bool event and updates its own sprite, tooltip data and joystick
 * interaction when the map handler reports a finished transition. A click sets isTransitioning,
 * which blocks further clicks until one of the two transition-ended handlers clears it. Both
 * handlers run only after a raise, because only they reset the transitioning flag.
 */
using GalreNia.Events;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Astrea
{
    public class MapButton : MonoBehaviour
    {
        [Header("Events")]
        [SerializeField] private BoolEvent OnToggleMapEvent = null;

        [Header("Button Description Data")]
        [SerializeField] private ButtonDescriptionData buttonOpenMapDescriptionData = null;
        [SerializeField] private ButtonDescriptionData buttonCloseMapDescriptionData = null;

        [Header("Components")]
        [SerializeField] private Button buttonMap = null;
        [SerializeField] private MouseOverButtons mouseOverButtons = null;
        [SerializeField] private Image imageMapButton = null;
        [SerializeField] private Sprite sprMapIconClose = null;
        [SerializeField] private Sprite sprMapIconOpen = null;

        /// <summary>
        /// Mirrors map visibility as reported by the transition-ended events, and is used to choose
        /// between entering and leaving.
        /// </summary>
        private bool isOnMap = false;
        private bool isTransitioning = false;

        /// <summary>
        /// Marks that the transition began from this button, so joystick interaction and hover are
        /// restored to it afterwards.
        /// </summary>
        private bool clickedOnMapButton = false;

        #region Buttons Enter/Exit

        public void SetMapSprite(Sprite value)
        {
            imageMapButton.sprite = value;
        }

        public void EnterMap()
        {
            OnToggleMapEvent.Raise(true);
        }

        public void ExitMap()
        {
            OnToggleMapEvent.Raise(false);
        }

        /// <summary>
        /// Shows the open-map icon and description. For joystick users, interaction is re-enabled
        /// with the click flag, and the hover is replayed only when the click came from this
        /// button.
        /// </summary>
        private void InitializeHideMap()
        {
            SetMapSprite(sprMapIconOpen);
            buttonMap.interactable = true;
            mouseOverButtons.SetButtonDescriptionData(buttonOpenMapDescriptionData);

            if (InputManager.Instance.IsJoystickBeingUsed)
            {
                // clickedOnMapButton is reset only in InitializeHideMap, so it stays true through
                // a show transition and still applies when the map is hidden again.
                InputManager.Instance.EnableInteractionJoystick(clickedOnMapButton);

                if (clickedOnMapButton)
                {
                    clickedOnMapButton = false;
                    mouseOverButtons.OnMouseOver();
                }
            }
        }

        private void InitializeShowMap()
        {
            SetMapSprite(sprMapIconClose);
            buttonMap.interactable = true;
            mouseOverButtons.SetButtonDescriptionData(buttonCloseMapDescriptionData);

            if (InputManager.Instance.IsJoystickBeingUsed)
            {
                InputManager.Instance.EnableInteractionJoystick(clickedOnMapButton);
            }
        }

        #endregion

        #region Events - Map Manager

        public void OnMapManagerEndedTransitionHideMap()
        {
            isOnMap = false;
            InitializeHideMap();
            isTransitioning = false;

            if (InputManager.Instance.MapJoystickInput.enabled)
            {
                InputManager.Instance.DisableMapJoystickInput();
            }
        }

        /// <summary>
        /// In the map game state the button is set up as "open map" even though the map is visible,
        /// matching the click guard that ignores presses in that state.
        /// </summary>
        public void OnMapManagerEndedTransitionShowMap()
        {
            isOnMap = true;

            if (GameStateManager.Instance.CurrentState != GameStateManager.Instance.MapState)
            {
                InitializeShowMap();
            }
            else
            {
                InitializeHideMap();
            }

            isTransitioning = false;
        }

        #endregion

        #region Events

        /// <summary>
        /// Ignored while a transition is running or while the game is in the map state.
        /// </summary>
        public void OnClickMapButton()
        {
            if (!isTransitioning && GameStateManager.Instance.CurrentState != GameStateManager.Instance.MapState)
            {
                // Clears the hover description before the transition starts.
                mouseOverButtons.OnMouseExit();
                isTransitioning = true;

                clickedOnMapButton = true;

                if (InputManager.Instance.IsJoystickBeingUsed)
                {
                    InputManager.Instance.DisableInteractionJoystick();
                }

                if (isOnMap)
                {
                    ExitMap();
                }
                else
                {
                    EnterMap();
                }
            }
        }

        #endregion
    }
}
