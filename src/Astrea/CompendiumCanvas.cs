/*
 * Prepares the compendium in two steps. Awake turns its canvases and panel on, then
 * OnInitializeGameStatsAndCompendium initializes the dice, blessings and sentinels canvases while
 * everything is enabled. One frame later it disables the listed item canvases, the main canvas and
 * the panel's canvas, and hides the dice preview. The panel must carry a Canvas component, since
 * both steps read it with GetComponent.
 */
using UnityEngine;

namespace Astrea {
    public class CompendiumCanvas : MonoBehaviour {
        [SerializeField]
        private Canvas compendiumCanvasCanvas;
        [SerializeField]
        private GameObject compendiumPanel;
        [SerializeField]
        private Canvas[] compendiumItemsCanvasToDisable;
        [SerializeField]
        private DiceCanvas diceCanvas;
        [SerializeField]
        private BlessingsCanvas blessingsCanvas;
        [SerializeField]
        private SentinelsCanvas sentinelsCanvas;

        private void Awake() {
            compendiumCanvasCanvas.enabled = true;
            compendiumPanel.SetActive(true);
            compendiumPanel.GetComponent<Canvas>().enabled = true;
        }

        public void OnInitializeGameStatsAndCompendium() {
            diceCanvas.Initialize();
            blessingsCanvas.Initialize();
            sentinelsCanvas.Initialize();

            ReferenceSingleton<GalreNia.CoroutineHandler>.Instance.InvokeAfterFrame(() => {
                for (int i = 0; i < compendiumItemsCanvasToDisable.Length; i++) {
                    compendiumItemsCanvasToDisable[i].enabled = false;
                }
                compendiumCanvasCanvas.enabled = false;
                diceCanvas.HideDicePreview();
                compendiumPanel.GetComponent<Canvas>().enabled = false;
            });
        }
    }
}
