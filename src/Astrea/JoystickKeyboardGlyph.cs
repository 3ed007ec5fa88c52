using Rewired;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    /// <summary>
    /// Prompt showing the button or key bound to one input action on the controller in use. The
    /// action is set in the inspector or by InitializeExternal, and the sprite follows the
    /// controller whenever the input manager raises its glyph update.
    /// </summary>
    public class JoystickKeyboardGlyph : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField] private Image glyphImage;
        [SerializeField] private FadeCanvasGroup fadeCanvasGroup;

        [Header("Glyphs")]
        [SerializeField] private KeyboardGlyphs keyboardGlyphs;
        [SerializeField] private JoystickGlyphs joystickGlyphs;

        [Header("Action")]
        [SerializeField] private string actionName;

        private void OnEnable()
        {
            UpdateGlyph();
        }

        public void InitializeExternal(string actionName)
        {
            this.actionName = actionName;
            UpdateGlyph();
        }

        /// <summary>
        /// Shows (true) or hides (false) the prompt, for example while its action is unavailable.
        /// </summary>
        public void SetActiveGlyph(bool value)
        {
            fadeCanvasGroup.Fade(value);
        }

        /// <summary>
        /// Listener of the input manager's glyph update event.
        /// </summary>
        public void OnUpdateGlyphs()
        {
            UpdateGlyph();
        }

        private void UpdateGlyph()
        {
            InputManager inputManager = ReferenceSingleton<InputManager>.Instance;
            if (string.IsNullOrEmpty(actionName) || !inputManager || inputManager.Player == null)
                return;

            Controller controller = inputManager.CurrentController;
            ActionElementMap actionElementMap = FindActionElementMap(inputManager.Player, controller);

            glyphImage.sprite = controller.type == ControllerType.Joystick
                ? joystickGlyphs.GetGlyph(actionElementMap)
                : keyboardGlyphs.GetGlyph(actionElementMap);
        }

        /// <summary>
        /// The action is matched by its name, or for an axis by the name of one of its directions
        /// (e.g. MoveLeft), in the maps of the controller.
        /// </summary>
        private ActionElementMap FindActionElementMap(Player player, Controller controller)
        {
            for (int actionId = 0; ReInput.mapping.GetAction(actionId) != null; actionId++)
            {
                InputAction action = ReInput.mapping.GetAction(actionId);

                bool anyPole = action.name == actionName;
                bool positive = action.positiveDescriptiveName == actionName;
                bool negative = action.negativeDescriptiveName == actionName;
                if (!anyPole && !positive && !negative) continue;

                foreach (ControllerMap controllerMap in player.controllers.maps.GetMaps(controller.type, controller.id))
                {
                    foreach (ActionElementMap actionElementMap in controllerMap.GetElementMaps())
                    {
                        if (actionElementMap.actionId != actionId) continue;

                        if (anyPole
                            || (positive && actionElementMap.axisContribution == Pole.Positive)
                            || (negative && actionElementMap.axisContribution == Pole.Negative))
                        {
                            return actionElementMap;
                        }
                    }
                }
                return null;
            }

            return null;
        }
    }
}
