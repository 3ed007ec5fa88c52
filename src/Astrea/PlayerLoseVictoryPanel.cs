using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// The screen at the end of a run, lost or won. On a win it also runs the final victory
    /// (achievements, progression); its continue button opens the score panel.
    /// </summary>
    public class PlayerLoseVictoryPanel : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField] private FadeCanvasGroup fadeCanvasGroup;
        [SerializeField] private GameObject continueButton;
        [SerializeField] private FinalVictoryPanel finalVictoryPanel;
        [SerializeField] private VictoryDefeatScorePanel victoryDefeatScorePanel;

        [Header("Assets")]
        [SerializeField] private GameController gameController;

        private bool victory;

        public void Initialize(bool victory)
        {
            this.victory = victory;

            gameObject.SetActive(true);
            fadeCanvasGroup.Fade(true);

            if (victory && finalVictoryPanel)
            {
                finalVictoryPanel.Initialize();
            }

            continueButton.SetActive(true);

            ReferenceSingleton<InputManager>.Instance.InitializeLoseFinalVictoryCanvas(this, victory, gameController.IsDemo, victoryDefeatScorePanel.IsCellariusUnlockedDemo());
        }

        /// <summary>
        /// The demo only shows Cellarius being unlocked, the first time; otherwise the score panel
        /// runs.
        /// </summary>
        public void ContinueButtonPressed()
        {
            continueButton.SetActive(false);

            if (gameController.IsDemo && !victoryDefeatScorePanel.IsCellariusUnlockedDemo())
            {
                victoryDefeatScorePanel.DemoUnlockCellariusAnimation();
            }
            else
            {
                victoryDefeatScorePanel.Initialize(victory);
            }
        }
    }
}
