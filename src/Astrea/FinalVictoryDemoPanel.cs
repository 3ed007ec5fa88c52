/*
 * Final victory screen of the demo, with two paths that depend on whether the character cellarius
 * is already unlocked. If it is, Start shows the play-again and main-menu buttons and saves at
 * once. If not, only the continue button is shown. That button opens the unlockables panel. The
 * character is unlocked and the run is saved when that panel's canvas fade-in ends. The panel's
 * own continue button saves again and then reveals the play-again and main-menu buttons. Each
 * branch tells InputManager which layout is showing.
 */
using UnityEngine;

namespace Astrea
{
    public class FinalVictoryDemoPanel : MonoBehaviour
    {
        [Header("Components and Assets")]
        [SerializeField] PlayerProgressionData playerProgressionData;
        [SerializeField] Character cellarius;
        [SerializeField] UnlockablesPanel unlockablesPanel;
        [SerializeField] GameObject playAgainAndMainMenuButtonsHolder;
        [SerializeField] FadeCanvasGroup continueButtonFadeCanvasGroup;
        [SerializeField] ZoomableInstance wishlistButton;
        [SerializeField] ZoomableInstance discordButton;
        [SerializeField] SaveSystem saveSystem;
        [SerializeField] PlayerData playerData;
        [SerializeField] CurrentCompanions currentCompanions;
        [SerializeField] VictoryDefeatAnalytics victoryDefeatAnalytics;

        public GameObject PlayAgainAndMainMenuButtonsHolder => playAgainAndMainMenuButtonsHolder;
        public FadeCanvasGroup ContinueButtonFadeCanvasGroup => continueButtonFadeCanvasGroup;
        public ZoomableInstance WishlistButton => wishlistButton;
        public ZoomableInstance DiscordButton => discordButton;

        void Start()
        {
            // Both objects are driven by the same flag, so exactly one of the two button sets is
            // visible.
            playAgainAndMainMenuButtonsHolder.SetActive(cellarius.CharacterProgression.CharacterUnlocked);
            continueButtonFadeCanvasGroup.gameObject.SetActive(!cellarius.CharacterProgression.CharacterUnlocked);
            InputManager.Instance.InitializeFinalVictoryDemoPanel(this, cellarius.CharacterProgression.CharacterUnlocked);

            if (cellarius.CharacterProgression.CharacterUnlocked)
            {
                EndOFTheRunSaving();
            }
        }

        /// <summary>
        /// Deletes the run seed save, sends run-ended analytics only when an agreement key exists
        /// and the loaded agreement is true, and records sentinel tutorial and first-demo progress.
        /// StoreCachedFile is called last, so all of these changes are included in what it stores.
        /// </summary>
        void EndOFTheRunSaving()
        {
            saveSystem.DeleteRunSeedSave(true);

            if (saveSystem.HasAgreementSaveKey())
            {
                if (saveSystem.LoadAgreement())
                    victoryDefeatAnalytics.RunEndedAnalytics(true, 0, 0, 0, false);
            }

            // Recorded only when the warning is not disabled and the run ended with at least one
            // companion.
            if (!playerData.DisableSentinelDiceTutorialRunWarning && currentCompanions.RuntimeCompanions.Count > 0)
                saveSystem.SaveSentinelTutorialWarningPlayed(true);

            playerProgressionData.SetFirstTimePlayedDemo();
            saveSystem.StoreCachedFile();
        }

        public void ContinueButtonPressed()
        {
            unlockablesPanel.InitializeCharacterUnlockedOnly(cellarius);
            continueButtonFadeCanvasGroup.Fade(false);
        }

        public void FadeInUnlockablesPanelCanvasEnded()
        {
            // On the locked path, EndOFTheRunSaving runs here, after the unlock, and again in
            // OnDemoUnlockablesPanelContinueButtonPressed.
            playerProgressionData.UnlockCharacter(cellarius, true);
         
            EndOFTheRunSaving();
        }


        public void OnDemoUnlockablesPanelContinueButtonPressed()
        {
            EndOFTheRunSaving();

            playAgainAndMainMenuButtonsHolder.SetActive(true);
            // The character is unlocked by now, so InputManager is given true for the button
            // layout just shown.
            InputManager.Instance.InitializeFinalVictoryDemoPanel(this, cellarius.CharacterProgression.CharacterUnlocked);
        }

    }
}
