/*
 * Runs the Astrea's Gate scene from start to exit. Start sets up the character icons and the
 * blocked Orion slot. It then picks one of four paths from player progress: an open-gate button, a
 * deferred Orion unlock, a continue button, or ambience only. The public methods are called from
 * outside as the gate, icon and cutscene steps finish. Together they move the scene through the
 * rune animation, an optional Orion cutscene behind a fade, and then the final victory or the
 * heart entrance. They share three pieces of state: currentButton, the ambience event instance and
 * the orionUnlockedAnimation flag.
 */
using DG.Tweening;
using FMODUnity;
using GalreNia.Events;
using NaughtyAttributes;
using UnityEngine;

namespace Astrea
{
    public class AstreasGate : MonoBehaviour
    {
        #region Serialized Fields
        [Header("Astreas Gate")]
            [SerializeField] private EventReference ambienceSFX;
            [SerializeField] private EventReference gateMovingSFX;
            [SerializeField] private float delayToPlayGateMovingSFX;

        [Header("Character Icons")]
            [SerializeField] private AstreasGateCharacterIcon[] astreasGateCharacterIcons;
            [SerializeField] private float delayToTurnCharacterIconOn;
            [SerializeField] private EventReference turnOnSymbolSFX;

        [Header("Blocked Orion Slot")]
            [SerializeField, HideIf("announcementTrailer")] private BlockedOrionSlot blockedOrionSlot;
            [SerializeField, HideIf("announcementTrailer")] private float delayToBlockedOrionSlotUnlockingAnimation;

        [Header("Opening Gate")]
            [SerializeField] private GameObject openGateButtonGameObject;
            [SerializeField] private DOTweenAnimation openGateRuneCharacterIconsDoTweenAnimation;
            [SerializeField] private EventReference openingGateSFX;
            /// <summary>
            /// Delay in seconds between pressing the open-gate button and the opening sound; the
            /// rune tween itself starts at once.
            /// </summary>
            [SerializeField] private float delayToPlayOpenGateSFX = 0.2f;

        [Header("Orion Unlock Cutscene")]
            [SerializeField] private GameObject orionUnlockCutscenePrefab;
            [SerializeField] private float timeToFadeOutToOrionUnlockCutscene;

        [Header("Final Victory Panel Spawn")]
            [SerializeField] private GameStates.EndOfBattleState endOfBattleState;
            [SerializeField] private BoolEvent OnToggleUpperHUDFade;

        [Header("Components and Assets")]
            [SerializeField] private GameObject continueButtonGameObject;
            [SerializeField] private PlayerData playerData;
            [SerializeField] private PlayerProgressionData playerProgressionData;
            [SerializeField] private FadeCanvasGroup transitionFadeCanvasGroup;

        [Header("Heart Gate Achievement")] 
            [SerializeField] private AchievementData heartGateAchievementData;
       
        [Header("Character Clan Icon")]
            [SerializeField] private VoidEvent OnUpdateCharacterIconAstreaHeartReached;
        
        [Header("Announcement Trailer")]
            [SerializeField] private bool announcementTrailer;
        
        // Private Variables

        private bool orionUnlockedAnimation;
        /// <summary>
        /// Keeps the spawned Orion cutscene so that returning from it can destroy it.
        /// </summary>
        private GameObject orionUnlockCutsceneGameObject;
        /// <summary>
        /// Holds whichever button (open-gate or continue) was activated last. Every assignment is
        /// made just before InitializeAstreasGate(this) is called.
        /// </summary>
        private GameObject currentButton;
        public GameObject CurrentButton => currentButton;
        
        /// <summary>
        /// PlaySFXWithEventInstanceReference fills this by ref, so StopSFX can later stop the same
        /// ambience loop when the cutscene starts or the heart is entered.
        /// </summary>
        private FMOD.Studio.EventInstance ambienceSFXEventInstance;
        #endregion
        
        /// <summary>
        /// Brings the scene back from the Orion cutscene. The fade covers the screen, the set wait
        /// passes, and then ambience and the continue button return and the cutscene is destroyed.
        /// Unity applies Destroy at the end of the frame, and the reveal waits three further
        /// frames.
        /// </summary>
        public void OnOrionUnlockCutsceneUnlockablesPanelContinueButtonPressed()
        {
            transitionFadeCanvasGroup.Fade(true, () => {
                InvokeAlternatives.Invoke(this, timeToFadeOutToOrionUnlockCutscene, () => {
                    ReferenceSingleton<SFXHandler>.Instance.PlaySFXWithEventInstanceReference(ref ambienceSFXEventInstance, ambienceSFX);
                    continueButtonGameObject.SetActive(true);
                    currentButton = continueButtonGameObject;
                    ReferenceSingleton<InputManager>.Instance.InitializeAstreasGate(this);
                    Destroy(orionUnlockCutsceneGameObject);

                    InvokeAlternatives.InvokeAfterMultipleFrames(this, 3, () => transitionFadeCanvasGroup.Fade(false));
                });
            });
        }
        
        #region Unity Functions
        /// <summary>
        /// The icon and slot animations start on their own timers whichever branch runs below. The
        /// branches are checked in order, so only the first match applies.
        /// </summary>
        private void Start()
        {
            InvokeAlternatives.Invoke(this, delayToPlayGateMovingSFX, () => ReferenceSingleton<SFXHandler>.Instance.PlaySFX(gateMovingSFX));
            
            for (int i = 0; i < astreasGateCharacterIcons.Length; i++)
            {
                astreasGateCharacterIcons[i].Initialize(delayToTurnCharacterIconOn, turnOnSymbolSFX);
            }

            if (!announcementTrailer)
            {
                // Skipped in trailer mode, which leaves the blocked slot in its scene state.
                blockedOrionSlot.Initialize(delayToBlockedOrionSlotUnlockingAnimation);
            }

            // This character's heart is open: gate music replaces the BGM, and the player must
            // press the open-gate button.
            if (playerData.CurrentCharacterAstreasHeartEnabled)
            {
                StopCurrentBGMAndPlayGateAmbience();
                openGateButtonGameObject.SetActive(true);
                currentButton = openGateButtonGameObject;
                ReferenceSingleton<InputManager>.Instance.InitializeAstreasGate(this);
            }
            else if (playerProgressionData.AllCharactersButOrionAndCurrentCharacterReachedAstreaHeart() && !playerProgressionData.IsOrionUnlocked)
            {
                StopCurrentBGMAndPlayGateAmbience();
                orionUnlockedAnimation = true;
            }
            else if (playerData.CurrentCharacter.CharacterProgression.AstreaHeartReached)
            {
                ReferenceSingleton<SFXHandler>.Instance.PlaySFXWithEventInstanceReference(ref ambienceSFXEventInstance, ambienceSFX);
                continueButtonGameObject.SetActive(true);
                currentButton = continueButtonGameObject;
                ReferenceSingleton<InputManager>.Instance.InitializeAstreasGate(this);
            }
            else if(!playerData.CurrentCharacter.CharacterProgression.AstreaHeartReached)
            {
                ReferenceSingleton<SFXHandler>.Instance.PlaySFXWithEventInstanceReference(ref ambienceSFXEventInstance, ambienceSFX);
            }
        }
        #endregion
        
        /// <summary>
        /// Only the open-gate and Orion branches stop the current BGM before starting the gate
        /// ambience.
        /// </summary>
        private void StopCurrentBGMAndPlayGateAmbience()
        {
            BackgroundMusic.instance.OnStopCurrentBGM();
            ReferenceSingleton<SFXHandler>.Instance.PlaySFXWithEventInstanceReference(ref ambienceSFXEventInstance, ambienceSFX);
        }

        #region Button Functions
        
        public void OpenGateButtonPressed()
        {
            // The opening sound is delayed by delayToPlayOpenGateSFX. The achievement unlock and
            // the rune tween run immediately.
            InvokeAlternatives.Invoke(this, delayToPlayOpenGateSFX, () => ReferenceSingleton<SFXHandler>.Instance.PlaySFX(openingGateSFX));
            heartGateAchievementData.Unlock(true);
            openGateRuneCharacterIconsDoTweenAnimation.DOPlay();
        }
        
        /// <summary>
        /// On the Orion path the continue button is held back, because the cutscene flow shows it
        /// later. The event and the champion achievement of the current character fire either way.
        /// </summary>
        public void CharacterIconTurningOnAnimationEnded()
        {
            if (!orionUnlockedAnimation)
            {
                continueButtonGameObject.SetActive(true);
                currentButton = continueButtonGameObject;
                ReferenceSingleton<InputManager>.Instance.InitializeAstreasGate(this);
            }
            
            OnUpdateCharacterIconAstreaHeartReached.Raise();
            playerData.CurrentCharacter.CharacterAchievement.ChampionAchievementData.Unlock(true);
        }

        /// <summary>
        /// The blocked slot is destroyed and the fade canvas is enabled before the fade starts.
        /// Once the screen is covered and the wait has passed, ambience stops, map BGM plays and
        /// the cutscene is instantiated. The fade is then lifted three frames later.
        /// </summary>
        public void StartOrionUnlockedAnimation()
        {
            Destroy(blockedOrionSlot.gameObject);
            transitionFadeCanvasGroup.gameObject.SetActive(true);
            
            transitionFadeCanvasGroup.Fade(true, () => {
                InvokeAlternatives.Invoke(this, timeToFadeOutToOrionUnlockCutscene, () => {
                    ReferenceSingleton<SFXHandler>.Instance.StopSFX(ref ambienceSFXEventInstance);
                    BackgroundMusic.instance.OnPlayMapBGM();
                    orionUnlockCutsceneGameObject = Instantiate(orionUnlockCutscenePrefab);
                    InvokeAlternatives.InvokeAfterMultipleFrames(this, 3, () => transitionFadeCanvasGroup.Fade(false));
                });
            });
        }
        
        /// <summary>
        /// Ends the Orion animation path the same way the already-reached branch of Start does:
        /// stop the BGM, restart ambience and show the continue button.
        /// </summary>
        public void OrionUnlockedAnimationEnded()
        {
            BackgroundMusic.instance.OnStopCurrentBGM();
            ReferenceSingleton<SFXHandler>.Instance.PlaySFXWithEventInstanceReference(ref ambienceSFXEventInstance, ambienceSFX);
            continueButtonGameObject.SetActive(true);
            currentButton = continueButtonGameObject;
            ReferenceSingleton<InputManager>.Instance.InitializeAstreasGate(this);
        }
        
        /// <summary>
        /// The victory music plays only on the Orion path. The final victory run and the HUD fade
        /// happen in every case.
        /// </summary>
        public void ContinueButtonPressed()
        {
            if (orionUnlockedAnimation)
                BackgroundMusic.instance.OnPlayerVictory();
            endOfBattleState.RunPlayerFinalVictoryCoroutine(true);
            OnToggleUpperHUDFade.Raise(true);
        }

        /// <summary>
        /// Ambience stops even in trailer mode, which then returns early without entering the heart
        /// or destroying the gate.
        /// </summary>
        public void EnterAstreasHeart()
        {
            ReferenceSingleton<SFXHandler>.Instance.StopSFX(ref ambienceSFXEventInstance);

            if(announcementTrailer)
                return;
            
            // The gate object is destroyed only inside the callback, after endOfBattleState has
            // finished its entrance.
            endOfBattleState.EnterAstreasHeart(() => {
                OnToggleUpperHUDFade.Raise(true);
                Destroy(gameObject);
            });
        }
        #endregion
    }
}
