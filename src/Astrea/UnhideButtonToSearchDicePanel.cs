/*
 * Shows and hides a fading control that leads back to the dice pool view, and raises the last pool
 * data again when it is clicked. Showing and hiding are skipped while a joystick is in use. The
 * show handler stores the data before that check, so OnClickGoBackToPoolCanvas has data even then.
 */
using Astrea;
using GalreNia.Events;
using UnityEngine;

using SearchDiceOnPoolAction = Astrea.BattleActions.SearchDiceOnPoolAction;

namespace Astrea
{
    public class UnhideButtonToSearchDicePanel : MonoBehaviour
    {
        [SerializeField]
        private FadeCanvasGroup fadeCanvasGroup;

        [SerializeField]
        private PlayerDiceInventoryDataEvent playerDiceInventoryDataEvent;

        private PlayerDiceInventoryData data;

        public void OnShowChooseDiceOnPoolCanvas(PlayerDiceInventoryData playerDiceInventoryData)
        {
            data = playerDiceInventoryData;

            if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
            {
                return;
            }

            fadeCanvasGroup.Fade(false);
        }

        public void OnClickGoBackToPoolCanvas()
        {
            // Does nothing until a show call has stored data.
            if (data == null)
                return;

            playerDiceInventoryDataEvent.Raise(data);
        }

        public void OnHideSearchDiceOnPoolCanvasWithoutAfterFadeAction()
        {
            if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
            {
                return;
            }

            fadeCanvasGroup.Fade(true);
        }
    }
}
