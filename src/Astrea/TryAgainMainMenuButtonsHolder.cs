/*
 * Groups the try-again and main-menu buttons into one array, in that order, for callers that need
 * both.
 */
using UnityEngine;

namespace Astrea
{
    public class TryAgainMainMenuButtonsHolder : MonoBehaviour
    {
        [Header("References")]
        [SerializeField] ZoomableInstance tryAgainButton;
        [SerializeField] ZoomableInstance mainMenuButton;

        public ZoomableInstance[] GetAllZoomableInstances()
        {
            return new ZoomableInstance[] { tryAgainButton, mainMenuButton };
        }
    }
}
