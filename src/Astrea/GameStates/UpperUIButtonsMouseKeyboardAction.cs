/*
 * Maps shortcut buttons to the upper battle UI: dice pool, companion preview, corruption meter and
 * map. Each shortcut except the map goes through the input manager's GetUIShortcutInput, with the
 * button state and a callback that triggers the UI element. The map shortcut first closes any open
 * dice preview and then calls the map button directly.
 */
using Astrea.PlayerStats;
using GalreNia.Variables;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


namespace Astrea.GameStates {
    [CreateAssetMenu(fileName = nameof(UpperUIButtonsMouseKeyboardAction), menuName = "Data/Battle/Actions/UpperUIButtonsMouseKeyboard Action")]
    public class UpperUIButtonsMouseKeyboardAction : Astrea.GameStates.Action
    {
        [SerializeField] private TransformReference dicePoolButtonTransformReference;
        [SerializeField] private ZoomableInstanceReference companionPreviewButtonZoomableInstanceReference;
        [SerializeField] private ZoomableInstanceReference heartPreviewButtonZoomableInstanceReference;
        [SerializeField] private ZoomableInstanceReference mapButtonZoomableInstanceReference;

        public override void Execute(float d) {
            GameStateManager gameStateManager = ReferenceSingleton<GameStateManager>.Instance;
            // This early return turns off all four shortcuts at once, for the unlockables state
            // and the three listed states.
            if (gameStateManager.IsOnPlayerUnlockablesState ||
                gameStateManager.CurrentState == gameStateManager.ChooseDiceOnPoolState ||
                gameStateManager.CurrentState == gameStateManager.PrecisionActionState ||
                gameStateManager.CurrentState == gameStateManager.ChooseActionStateInspectOnly)
            {
                return;
            }

            inputManager.GetUIShortcutInput(inputManager.GetDicePoolButtonUp(), () => {
                dicePoolButtonTransformReference.value.GetComponent<Button>().onClick.Invoke();
            });
            inputManager.GetUIShortcutInput(inputManager.GetSentinelsButtonUp(), () => {
                companionPreviewButtonZoomableInstanceReference.Value.GetComponent<Button>().onClick.Invoke();
            });
            // The corruption meter opens through a HeartPreviewIcon on a parent of the referenced
            // instance, not through a Button click.
            inputManager.GetUIShortcutInput(inputManager.GetCorruptionMeterButtonUp(), () => {
                heartPreviewButtonZoomableInstanceReference.Value.GetComponentInParent<HeartPreviewIcon>().TryOpenCorruptionMeterPanel();
            });
            if (inputManager.GetMapButtonUp()) {
                inputManager.OnMouseRightClickPreviewDice.TryTurnOffDicePreview();
                mapButtonZoomableInstanceReference.Value.GetComponent<MapButton>().OnClickMapButton();
            }
        }
    }
}
