/*
 * Shows and locks the end-turn button, and passes a press on to the game state machine.
 * OnNoCorruptionOnPlayersHand is the only handler that turns the highlight object on. From its
 * flag it picks the outline material, tells ChooseActionState whether ending the turn is allowed,
 * updates the joystick shoulder glyphs and sets interactable. Every other state-change handler
 * only hides the highlight; none of them touches interactable or the outline. A press locks the
 * button, clears hover and joystick zoom, and then switches GameStateManager to its
 * EndPlayerTurnState.
 */
using UnityEngine;
using UnityEngine.UI;
using Astrea.GameStates;

namespace Astrea
{
    public class EndTurnButton : MonoBehaviour
    {
        [Header("Outline Materials")]
        [SerializeField] private Material normalOutline;
        [SerializeField] private Material mustUseOutline;

        [Header("Components")]
        [SerializeField] private Image buttonImage;
        [SerializeField] private MouseOverButtons mouseOverButtons;
        [SerializeField] private Button button;
        [SerializeField] private GameObject endTurnButtonShader;
        [SerializeField] private JoystickKeyboardGlyph endTurnLeftShoulderJoystickGlyph;
        [SerializeField] private JoystickKeyboardGlyph endTurnRightShoulderJoystickGlyph;
        [SerializeField] private ChooseActionState chooseActionState;

        public Button Button { get => button; }

        /// <summary>
        /// A value of true means the turn may end: normal outline, glyphs on, button interactable.
        /// A value of false gives the mustUse outline and locks the button.
        /// </summary>
        public void OnNoCorruptionOnPlayersHand(bool value)
        {
            Debug.Log("EndTurnButton: OnNoCorruptionOnPlayersHand");
            // The highlight is shown whatever the value is, so it stays visible even while the
            // button is locked.
            endTurnButtonShader.SetActive(true);
            buttonImage.material = value ? normalOutline : mustUseOutline;
            // The hover state is reset before the material and interactable change, so a stale
            // hover look doesn't remain.
            mouseOverButtons.ResetButton();
            chooseActionState.SetEndTurnAvailable(value);

            // Glyphs are only updated while a joystick is in use; otherwise they keep whatever
            // state they last had.
            if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
            {
                endTurnLeftShoulderJoystickGlyph.SetActiveGlyph(value);
                endTurnRightShoulderJoystickGlyph.SetActiveGlyph(value);
            }

            button.interactable = value;
        }

        public void OnEndChooseActionState()
        {
            Debug.Log("EndTurnButton: OnEndChooseActionState");
            // The handlers below only hide the highlight. The button's interactable value stays as
            // OnNoCorruptionOnPlayersHand or a press last left it.
            endTurnButtonShader.SetActive(false);
        }

        public void OnStartNoInteractionState()
        {
            Debug.Log("EndTurnButton: OnStartNoInteractionState");
            endTurnButtonShader.SetActive(false);
        }

        public void OnStartRerollingDiceState()
        {
            Debug.Log("EndTurnButton: OnStartRerollingDiceState");
            endTurnButtonShader.SetActive(false);
        }

        public void OnStartDrawDiceState()
        {
            Debug.Log("EndTurnButton: OnEndChooseActionState");
            endTurnButtonShader.SetActive(false);
        }

        public void OnStartEndOfBattleState()
        {
            Debug.Log("EndTurnButton: OnStartEndOfBattleState");
            endTurnButtonShader.SetActive(false);
        }
        public void OnStartPlayerRewardsState()
        {
            Debug.Log("EndTurnButton: OnStartPlayerRewardsState");
            endTurnButtonShader.SetActive(false);
        }

        public void OnStartMapState()
        {
            Debug.Log("EndTurnButton: OnStartMapState");
            endTurnButtonShader.SetActive(false);
        }

        public void OnEndTurnButtonPressed()
        {
            // The button is locked first so a second press can't fire before the state change.
            button.interactable = false;
            mouseOverButtons.ResetButton();

            // With a joystick, the zoomed element gets a synthetic mouse exit so its zoom doesn't
            // carry into the next state.
            if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
                ReferenceSingleton<InputManager>.Instance.CurrentZoomableInstance.OnMouseExit();

            // The state switch comes last, after all button and zoom UI has been reset.
            ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.EndPlayerTurnState);
        }
    }
}
