/*
 * Lets keyboard or mouse shortcuts open the dice panel of the draw pool (dice bag) button or of
 * the discard button, with both inputs checked on each Execute call.
 */
using UnityEngine;
using Astrea;
using GalreNia.Variables;

namespace Astrea.GameStates
{
    [CreateAssetMenu(fileName = "DrawPoolDiscardMouseKeyboardAction",
        menuName = "Data/Battle/Actions/DrawPoolDiscardMouseKeyboard Action")]
    public class DrawPoolDiscardMouseKeyboardAction : Action
    {
        [SerializeField] private TransformReference diceBagButtonTransformReference;
        [SerializeField] private TransformReference discardButtonTransformReference;

        /// <summary>
        /// These empty overrides skip the base class clearing of InputManager's vertical lists at
        /// state start and end.
        /// </summary>
        public override void OnStartState()
        {
        }

        public override void OnEndState()
        {
        }

        public override void Execute(float d)
        {
            inputManager.GetUIShortcutInput(inputManager.GetDrawPoolButtonUp(), () =>
            {
                diceBagButtonTransformReference.value.GetComponent<DiceBagDiscardButton>().OpenDicePanel();
            });

            inputManager.GetUIShortcutInput(inputManager.GetDiscardButtonUp(), () =>
            {
                // GetComponentInParent searches the discard transform and its ancestors, while the
                // bag lookup checks only its own object.
                discardButtonTransformReference.value.GetComponentInParent<DiceBagDiscardButton>().OpenDicePanel();
            });
        }
    }
}
