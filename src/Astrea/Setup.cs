/*
 * Runs the startup splash and first-launch flow in a fixed order. It initializes settings, plays
 * the two logo animations, and waits for an external OnReadyToNextScene call. If no agreement
 * answer is saved, it shows the analytics agreement panel and waits for
 * OnExitAnalyticsAgreementPanel. It then activates localization and, once the table has loaded,
 * loads the intro cutscene or goes to the main menu depending on a save key.
 */
using System.Collections;
using DG.Tweening;
using GalreNia.Events;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Astrea
{
    public class Setup : MonoBehaviour
    {
        [Header("Managers")] 
        
        [SerializeField]
        private GameInitializer gameInitializer;
        
        [SerializeField]
        private AnalyticsManager analyticsManager;

        [Header("Game Controller")]
        [SerializeField] private GameController gameController;
        
        [Header("Save System")]
        
        [SerializeField]
        private SaveSystem saveSystem;

        [Header("Components")]
        [SerializeField] private GraphicsSettings graphicsSettings;
        [SerializeField] private AudioSettings audioSettings;
        [SerializeField] private CanvasAccessibility canvasAccessibility;
        
        [Header("Agreement")]
        
        [SerializeField]
        private AnalyticsAgreementPanel analyticsAgreementPanel;
        
        [SerializeField]
        private VoidEvent OnEnterAnalyticsAgreementPanel;

        [SerializeField]
        private GameObject[] enableGameObjectsForAgreement;
        
        [Header("Localization")]
        
        [SerializeField]
        private GameObject localizationManagerGameObject;

        [Header("Splash Logo")]
        
        [SerializeField]
        private Image logo;
        
        [SerializeField]
        private Image fmodLogo;
        
        [SerializeField]
        private float fadeInDuration;
        
        [SerializeField]
        private float fadeOutDuration;

        [SerializeField]
        private Color hideColor;
        
        [SerializeField]
        private Color visibleColor;

        [SerializeField]
        private float scaleDuration;

        [SerializeField]
        private Vector3 fromScale;
        
        [SerializeField]
        private Vector3 toScale;

        private bool isReadyToNextScene;
        private bool isAgreementAnswered;
        /// <summary>
        /// Stays 0 when the agreement was already saved, and becomes 1 second once the panel is
        /// answered.
        /// </summary>
        private float waitAgreementAnswered;

        /// <summary>
        /// As a coroutine Start, Unity runs each step of this sequence across frames.
        /// </summary>
        private IEnumerator Start()
        {
            graphicsSettings.Initialize(false);
            audioSettings.InitializeSounds();
            canvasAccessibility.Initialize(false);

            logo.color = hideColor;
            logo.transform.localScale = fromScale;
            
            fmodLogo.color = hideColor;
            
            // The scale and fade-in start together, and the fade-out is appended after the longer
            // of the two. Example: scale 1.5 s, fade-in 1 s and fade-out 0.5 s make the fade-out
            // run from 1.5 s to 2.0 s.
            Sequence sequence = DOTween.Sequence();
            sequence.Join(logo.transform.DOScale(toScale, scaleDuration));
            sequence.Join(logo.DOColor(visibleColor, fadeInDuration));
            sequence.Append(logo.DOColor(hideColor, fadeOutDuration));
            sequence.Play();
            
            Sequence sequence2 = DOTween.Sequence();
            sequence2.Join(fmodLogo.transform.DOScale(toScale, scaleDuration));
            sequence2.Join(fmodLogo.DOColor(visibleColor, fadeInDuration));
            sequence2.Append(fmodLogo.DOColor(hideColor, fadeOutDuration));
            sequence2.Play();
            
            // Only the first logo's sequence is awaited, and the second one runs alongside it.
            yield return sequence.WaitForCompletion();
            
            // Polls each frame until OnReadyToNextScene has been called.
            while (!isReadyToNextScene)
            {
                yield return null;
            }

            if (saveSystem.HasAgreementSaveKey())
            {
                isAgreementAnswered = true;
            }
            else
            {
                // With no saved answer, the panel's objects are shown and the event is raised. The
                // loop below then waits for OnExitAnalyticsAgreementPanel.
                for (int i = 0; i < enableGameObjectsForAgreement.Length; i++)
                {
                    enableGameObjectsForAgreement[i].SetActive(true);
                }
                
                OnEnterAnalyticsAgreementPanel.Raise();
            }

            while (!isAgreementAnswered)
            {
                yield return null;
            }

            // A zero wait when the answer was already saved, otherwise one second after the panel
            // closes.
            yield return new WaitForSeconds(waitAgreementAnswered);
            
            localizationManagerGameObject.SetActive(true);
            
            // Checks that the instance exists before reading it, because the singleton may not be
            // set until the object just activated has started.
            yield return new WaitUntil(() => ReferenceSingleton<LocalizationManager>.Instance && ReferenceSingleton<LocalizationManager>.Instance.LocalizationTableLoaded);
            
            // The intro cutscene plays only when its save key is absent.
            if (!saveSystem.HasIntroductionCutsceneSaveKey())
            {
                SceneManager.LoadScene(GameScenesUtils.INTRO_CUTSCENE);
            }
            else
            {
                gameController.GoToMainMenu();
            }
        }

        public void OnReadyToNextScene()
        {
            isReadyToNextScene = true;
        }

        public void OnExitAnalyticsAgreementPanel()
        {
            // Sets the delay before the flag, since the waiting loop reads both once the flag is
            // true.
            waitAgreementAnswered = 1f;
            isAgreementAnswered = true;
        }
    }
}
