using UnityEngine;
using UnityEngine.UI;
using Astrea.BattleActions;

namespace Astrea
{
    /// <summary>
    /// Pooled panel of the Precision action: shows the six faces of the chosen die and hands the
    /// face the player picks back to the action, which turns the die to it.
    /// </summary>
    public class DicePreviewPrecisionActionCanvas : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField] private FadeCanvasGroup fadeCanvasGroup;
        /// <summary>
        /// One tile and one button per face, in the die's face order.
        /// </summary>
        [SerializeField] private DiceFaceInstance2D[] diceFaceInstance2Ds;
        [SerializeField] private Button[] diceFaceButtons;

        private Dice dice;
        private PrecisionAction precisionAction;
        private bool diceFaceChosen;

        private void Awake()
        {
            for (int i = 0; i < diceFaceButtons.Length; i++)
            {
                int faceIndex = i;
                diceFaceButtons[i].onClick.AddListener(() => OnDiceFaceButtonPressed(faceIndex));
            }
        }

        public void ShowDiceFaceChoosePanel(DiceInstance diceInstance, PrecisionAction precisionAction)
        {
            dice = diceInstance.Dice;
            this.precisionAction = precisionAction;
            diceFaceChosen = false;

            DiceFace[] diceFaces = dice.GetDiceFaces();
            for (int i = 0; i < diceFaceInstance2Ds.Length && i < diceFaces.Length; i++)
            {
                diceFaceInstance2Ds[i].Initialize(dice, diceFaces[i], CompendiumItemState.Discovered);
            }

            fadeCanvasGroup.Fade(true);
        }

        /// <summary>
        /// Only the first pick counts; the panel closes when the action calls
        /// HideDiceFaceChoosePanel.
        /// </summary>
        public void OnDiceFaceButtonPressed(int faceIndex)
        {
            if (diceFaceChosen || precisionAction == null)
            {
                return;
            }

            diceFaceChosen = true;
            precisionAction.DiceFaceChosen(dice.GetDiceFaces()[faceIndex]);
        }

        /// <summary>
        /// The panel goes back to the pool after fading, so the next cast gets this instance again.
        /// </summary>
        public void HideDiceFaceChoosePanel()
        {
            precisionAction = null;

            fadeCanvasGroup.Fade(false, () =>
            {
                ReferenceSingleton<PoolHandler>.Instance.StoreObject(gameObject);
            });
        }
    }
}
