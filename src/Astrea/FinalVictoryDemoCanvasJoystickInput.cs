using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Gamepad control of the demo's final victory panel. Before Cellarius is unlocked only the
    /// continue button is offered; after it, play again, main menu, wishlist and discord.
    /// </summary>
    public class FinalVictoryDemoCanvasJoystickInput : ZoomableListJoystickInput
    {
        public void Initialize(FinalVictoryDemoPanel finalVictoryDemoPanel, bool isCellariusUnlocked)
        {
            List<ZoomableInstance> zoomableInstances = new List<ZoomableInstance>();

            if (isCellariusUnlocked)
            {
                zoomableInstances.AddRange(finalVictoryDemoPanel.PlayAgainAndMainMenuButtonsHolder.GetComponent<TryAgainMainMenuButtonsHolder>().GetAllZoomableInstances());
                zoomableInstances.Add(finalVictoryDemoPanel.WishlistButton);
                zoomableInstances.Add(finalVictoryDemoPanel.DiscordButton);
            }
            else
            {
                zoomableInstances.Add(GetZoomableInstance(finalVictoryDemoPanel.ContinueButtonFadeCanvasGroup.gameObject));
            }

            InitializeList(zoomableInstances);
        }
    }
}
