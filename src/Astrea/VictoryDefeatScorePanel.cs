/*
 * Runs the end-of-run score screen as a chain of animation callbacks and button presses.
 * Initialize records the outcome and the run's score XP, and then decides which difficulty levels
 * this run unlocks. It then plays the score list and, below the level cap of 6, the XP gauge. Each
 * level gained waits for a level-up press, and the leftover XP is fed into the next level when
 * GaugeZoomOutAnimationEnded is called. Next come the difficulty-unlock step and the
 * Cellarius-unlock step, each shown only when it applies. The last step commits XP, character
 * unlocks and achievements, saves the run and shows the try-again and main-menu buttons. The
 * private fields carry state between these steps, and the shown levels are for animation only.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Astrea
{
    public class VictoryDefeatScorePanel : MonoBehaviour
    {
        [Header("Animation")]
        [SerializeField] private float delayToStartGainXpAnimationWhenNoLevelUp;

        [Header("Assets")]
        [SerializeField] private PlayerScoreXPData playerScoreXPData;
        [SerializeField] private PlayerData playerData;
        [SerializeField] private Character moonie;
        [SerializeField] private Character cellarius;
        [SerializeField] private Character orion;
        [SerializeField] private SaveSystem saveSystem;
        [SerializeField] private PlayerProgressionData playerProgressionData;
        [SerializeField] private GameController gameController;
        [SerializeField] private MapHandler mapHandler;
        [SerializeField] private DifficultyLevel anomalyLevel;
        [SerializeField] private DifficultyLevel astreaLevel;
        [SerializeField] private CurrentCompanions currentCompanions;

        [Header("Components")]
        [SerializeField] private FadeCanvasGroup fadeCanvasGroup;
        [SerializeField] private GameObject levelUpButton;
        [SerializeField] private GameObject tryAgainMainMenuButtonsHolder;
        [SerializeField] private CharacterXPGaugePanel characterXPGaugePanel;
        [SerializeField] private ScoreXPPanel scoreXPPanel;
        [SerializeField] private LevelUpPanel levelUpPanel;
        [SerializeField] private GameObject difficultyLevelContinueButton;
        [SerializeField] private GameObject afterMoonieScoreXPAnimationContinueButton;
        [SerializeField] private UnlockablesPanel unlockablesPanel;
        [SerializeField] private SaveRunStatsComponent saveRunStatsComponent;
        [SerializeField] private VictoryDefeatAnalytics victoryDefeatAnalytics;

        [Header("Achievements")]
        [SerializeField] private AchievementData sixSidedMasteryAchievementData;

        /// <summary>
        /// The level when the panel opened. Persistent XP and analytics use this value, not the
        /// animated level.
        /// </summary>
        private int characterBeforeScoreLevel;
        /// <summary>
        /// The animated level. It rises each time the gauge crosses a threshold and never goes past
        /// 6.
        /// </summary>
        private int characterLevel;
        private int characterCurrentLevelXP;
        private int runScoreXP;
        /// <summary>
        /// Run XP still to show after the latest level-up. It is set at each threshold and then
        /// reduced by each later level's cost.
        /// </summary>
        private int remainingXP;
        private bool cellariusUnlocked;
        private bool victory;
        private bool anomalyLevelUnlocked;
        private bool astreaLevelUnlocked;
        private bool hiddenDifficultyLevelUnlocked;
        /// <summary>
        /// Set just before each InitializeVictoryDefeatScorePanelJoystickInput(this) call, so it
        /// names the button the player must press next.
        /// </summary>
        private GameObject currentButton;

        public GameObject CurrentButton { get => currentButton; }

        /// <summary>
        /// The unlock flags are only ever set to true; nothing in this class clears them.
        /// </summary>
        public void Initialize(bool victory)
        {
            this.victory = victory;

            gameObject.SetActive(true);
            fadeCanvasGroup.Fade(true);
            Character currentCharacter = playerData.CurrentCharacter;
            characterBeforeScoreLevel = currentCharacter.GetCharacterLevel();
            characterLevel = characterBeforeScoreLevel;
            runScoreXP = playerScoreXPData.GetRunScoreXP();
            scoreXPPanel.Initialize(runScoreXP);

            // A character already at level 6 gets a gauge with zero values and no XP gain or
            // level-up step.
            if (characterLevel == 6) CharacterOnMaxLevelInitialize();
            else CharacterNotOnMaxLevelInitialize();

            // This only decides the flags. Nothing reaches the save system until
            // CheckAndSaveAnomalyLevelAndAstreaLevelUnlocked runs during EndOfTheRunSaving.
            CheckAnomalyAndAstreaLevelUnlocked();
        }

        private void CheckAnomalyAndAstreaLevelUnlocked()
        {
            // A defeat at the heart can unlock an anomaly level only. A defeat anywhere else
            // unlocks nothing.
            if (victory)
            {
                CharacterProgression currentCharacterProgression = playerData.CurrentCharacter.CharacterProgression;

                if (mapHandler.IsOnAstreasHeart)
                {
                    // Winning with both levels at max non-hidden unlocks all three only once every
                    // other character has done the same. Either way it returns, so no single-level
                    // unlock follows.
                    if (currentCharacterProgression.CurrentAnomalyLevel == anomalyLevel.MaxNonHiddenLevel && currentCharacterProgression.CurrentAstreaLevel == astreaLevel.MaxNonHiddenLevel)
                    {
                        if (playerProgressionData.AllCharactersButCurrentDefeatedMaxNonHiddenAnomalyAndAstreaDefeatedAtTheSameTime())
                        {
                            anomalyLevelUnlocked = true;
                            astreaLevelUnlocked = true;
                            hiddenDifficultyLevelUnlocked = true;
                        }

                        return;
                    }

                    // An astrea level unlocks only when the character plays at its highest
                    // unlocked level, and that level is neither the last index nor the max
                    // non-hidden level. Example: with Length 5 and both unlocked and current at 2,
                    // a win sets the flag.
                    if (currentCharacterProgression.UnlockedAstreaLevel != astreaLevel.DifficultyLevelDatas.Length - 1 && currentCharacterProgression.CurrentAstreaLevel == currentCharacterProgression.UnlockedAstreaLevel &&
                        currentCharacterProgression.CurrentAstreaLevel != astreaLevel.MaxNonHiddenLevel) astreaLevelUnlocked = true;

                    if (IsAnomalyLevelUnlocked()) anomalyLevelUnlocked = true;
                }
                else
                {
                    if (IsAnomalyLevelUnlocked()) anomalyLevelUnlocked = true;

                    // An unlocked value of -1 means none is open. Outside the heart, only Orion
                    // can get a first astrea level this way.
                    if (currentCharacterProgression.UnlockedAstreaLevel == -1 && playerData.CurrentCharacter == orion) astreaLevelUnlocked = true;
                }
            }
            else if (mapHandler.IsOnAstreasHeart) if (IsAnomalyLevelUnlocked()) anomalyLevelUnlocked = true;
        }

        /// <summary>
        /// Returns true only when the character plays at its highest unlocked anomaly level, that
        /// level is not the last index and the current level is not max non-hidden. Example: with
        /// Length 5 and an unlocked value of 4, it returns false.
        /// </summary>
        private bool IsAnomalyLevelUnlocked()
        {
            CharacterProgression currentCharacterProgression = playerData.CurrentCharacter.CharacterProgression;

            if (currentCharacterProgression.UnlockedAnomalyLevel == anomalyLevel.DifficultyLevelDatas.Length - 1 || currentCharacterProgression.CurrentAnomalyLevel == anomalyLevel.MaxNonHiddenLevel)
                return false;

            return currentCharacterProgression.CurrentAnomalyLevel == currentCharacterProgression.UnlockedAnomalyLevel;
        }

        private void CharacterOnMaxLevelInitialize()
        {
            // The gauge is shown at level 6 with zero current and next XP.
            characterXPGaugePanel.Initialize(6, 0, 0);

            InvokeAlternatives.Invoke(this, delayToStartGainXpAnimationWhenNoLevelUp, () =>
            {
                scoreXPPanel.StartScoreXPListAnimation(() =>
                {
                    ScoreAndXPAnimationsEndedCheckDifficultyLevelUnlocked();
                });
            });
        }

        private void CharacterNotOnMaxLevelInitialize()
        {
            Character currentCharacter = playerData.CurrentCharacter;
            // XP already earned inside the current level, as the starting point of the gauge.
            characterCurrentLevelXP = currentCharacter.GetCharacterCurrentLevelXP(characterLevel);
            int nextLevelXP = currentCharacter.GetCharacterNextLevelXP(characterLevel);
            characterXPGaugePanel.Initialize(characterLevel, characterCurrentLevelXP, nextLevelXP);

            // Example: with 30 XP in the level, a next level at 100 and a run of 90, the total is
            // 120, which is at least 100. The level rises, the gauge fills to 100, and remainingXP
            // later becomes 90 - (100 - 30) = 20.
            int charFinalXP = characterCurrentLevelXP + runScoreXP;

            if (charFinalXP >= nextLevelXP)
            {
                characterLevel++;
                // The gauge is clamped to the threshold. The overflow is shown only after the
                // level-up press, through remainingXP.
                charFinalXP = nextLevelXP;
                // The level-up panel is prepared with the new level before any animation plays.
                levelUpPanel.Initialize(characterLevel);
            }

            InvokeAlternatives.Invoke(this, delayToStartGainXpAnimationWhenNoLevelUp, () =>
            {
                scoreXPPanel.StartScoreXPListAnimation(() =>
                {
                    characterXPGaugePanel.GainXPAnimation(charFinalXP, () =>
                    {
                        // Repeats the same test with captured values, to decide whether a level-up
                        // press is needed.
                        if (characterCurrentLevelXP + runScoreXP >= nextLevelXP)
                        {
                            remainingXP = runScoreXP - (nextLevelXP - characterCurrentLevelXP);
                            levelUpButton.SetActive(true);
                            currentButton = levelUpButton;
                            // The flow pauses here until LevelUpButtonPressed, and resumes when
                            // GaugeZoomOutAnimationEnded is called.
                            ReferenceSingleton<InputManager>.Instance.InitializeVictoryDefeatScorePanelJoystickInput(this);
                        }
                        else ScoreAndXPAnimationsEndedCheckDifficultyLevelUnlocked();
                    });
                });
            });
        }

        public void LevelUpButtonPressed()
        {
            // The button fades out, and AfterLevelUpAnimationCheckRemainingXP fades it back in if
            // another level follows.
            levelUpButton.GetComponent<FadeCanvasGroup>().Fade(false);
            characterXPGaugePanel.LevelUpButtonPressedPlayGaugeZoomAnimation();
        }

        public void GaugeZoomOutAnimationEnded()
        {
            AfterLevelUpAnimationCheckRemainingXP();
        }

        private void AfterLevelUpAnimationCheckRemainingXP()
        {
            // Repeats the level step for carried XP, with each new level starting from 0. It stops
            // at level 6, and any XP past the cap is never animated. Example: with 20 remaining
            // and a next level at 50, the gauge fills to 20 and the flow moves on.
            if (remainingXP > 0 && characterLevel < 6)
            {
                characterCurrentLevelXP = 0;

                Character currentCharacter = playerData.CurrentCharacter;
                int nextLevelXP = currentCharacter.GetCharacterNextLevelXP(characterLevel);
                characterXPGaugePanel.Initialize(characterLevel, characterCurrentLevelXP, nextLevelXP);

                int charFinalXP = characterCurrentLevelXP + remainingXP;

                if (charFinalXP >= nextLevelXP)
                {
                    characterLevel++;
                    charFinalXP = nextLevelXP;
                    levelUpPanel.Initialize(characterLevel);
                }

                characterXPGaugePanel.GainXPAnimation(charFinalXP, () =>
                {
                    if (characterCurrentLevelXP + remainingXP >= nextLevelXP)
                    {
                        // Example: with 70 remaining and a next level at 50, 20 is left for the
                        // next pass.
                        remainingXP -= nextLevelXP - characterCurrentLevelXP;
                        levelUpButton.SetActive(true);
                        // The button faded out on its last press: fade it back in.
                        levelUpButton.GetComponent<FadeCanvasGroup>().Fade(true);
                        currentButton = levelUpButton;
                        ReferenceSingleton<InputManager>.Instance.InitializeVictoryDefeatScorePanelJoystickInput(this);
                    }
                    else ScoreAndXPAnimationsEndedCheckDifficultyLevelUnlocked();
                });
            }
            else ScoreAndXPAnimationsEndedCheckDifficultyLevelUnlocked();
        }

        private void ScoreAndXPAnimationsEndedCheckDifficultyLevelUnlocked()
        {
            // With no unlocked difficulty, the flow goes straight on to the character-unlock
            // check.
            if (anomalyLevelUnlocked || astreaLevelUnlocked)
            {
                // The character has no anomaly level yet, but another character already has one.
                // The continue step is skipped, yet the flag stays set, so saving still opens
                // anomaly level 1.
                if (anomalyLevelUnlocked && playerData.CurrentCharacter.CharacterProgression.UnlockedAnomalyLevel == -1 &&
                    playerProgressionData.IsAnyCharacterWitUnlockedAnomalyLevelHigherThanMinusOne())
                {
                    ScoreAndXPAnimationsEndedCheckCharacterUnlocked();
                } 
                else
                {
                    difficultyLevelContinueButton.SetActive(true);
                    currentButton = difficultyLevelContinueButton;
                    ReferenceSingleton<InputManager>.Instance.InitializeVictoryDefeatScorePanelJoystickInput(this);
                } 
            } 
            else ScoreAndXPAnimationsEndedCheckCharacterUnlocked();
        }

        public void DifficultyLevelContinueButtonPressed()
        {
            difficultyLevelContinueButton.GetComponent<FadeCanvasGroup>().Fade(false);
            // The unlockables panel takes over here. This class moves on only when one of its
            // public methods is called again.
            unlockablesPanel.InitializeDifficultyUnlockedOnly(anomalyLevelUnlocked, astreaLevelUnlocked, hiddenDifficultyLevelUnlocked);
        }

        public void ScoreAndXPAnimationsEndedCheckCharacterUnlocked()
        {
            // A run with Moonie while Cellarius is still locked adds a continue step.
            // cellariusUnlocked marks it so the final step can apply the unlock.
            if (playerData.CurrentCharacter == moonie)
            {
                if (!cellarius.CharacterProgression.CharacterUnlocked)
                {
                    afterMoonieScoreXPAnimationContinueButton.SetActive(true);
                    currentButton = afterMoonieScoreXPAnimationContinueButton;
                    ReferenceSingleton<InputManager>.Instance.InitializeVictoryDefeatScorePanelJoystickInput(this);
                    cellariusUnlocked = true;
                }
                else AfterScoreXPAndCharacterUnlockedAnimationShowButtonsAndResetStartRun();
            }
            else AfterScoreXPAndCharacterUnlockedAnimationShowButtonsAndResetStartRun();
        }

        public void AfterMoonieScoreXPAnimationContinueButtonPressed()
        {
            afterMoonieScoreXPAnimationContinueButton.GetComponent<FadeCanvasGroup>().Fade(false);

            // unlockablesPanel is only initialized when cellariusUnlocked was set, which is done
            // when this button is shown.
            if (cellariusUnlocked)
                unlockablesPanel.InitializeCharacterUnlockedOnly(cellarius);
        }

        public void AfterScoreXPAndCharacterUnlockedAnimationShowButtonsAndResetStartRun()
        {
            // Demo builds unlock Cellarius directly and skip XP, Orion and achievements. Saving
            // and the end buttons still follow.
            if (gameController.IsDemo) playerProgressionData.UnlockCharacter(cellarius);
            else
            {
                // Orion unlocks on a win once every character except Orion and the current one has
                // reached the heart.
                if (victory && playerProgressionData.AllCharactersButOrionAndCurrentCharacterReachedAstreaHeart())
                    playerProgressionData.UnlockOrion();

                int characterNewLevel = characterBeforeScoreLevel;

                if (characterBeforeScoreLevel < 6)
                {
                    CharacterProgression currentCharacterProgression = playerData.CurrentCharacter.CharacterProgression;
                    // The whole run XP is added and then capped at GetXPSumAmount. Example: 950 +
                    // 100 with a cap of 1000 stores 1000.
                    currentCharacterProgression.CharacterXP += runScoreXP;
                    int currentNextLevelXP = currentCharacterProgression.GetXPSumAmount();
                    currentCharacterProgression.CharacterXP = Mathf.Min(currentCharacterProgression.CharacterXP, currentNextLevelXP);
                    saveSystem.SaveCurrentCharacterXP();
                    // The level is recomputed from the stored XP, not taken from the animated
                    // characterLevel.
                    characterNewLevel = playerData.CurrentCharacter.GetCharacterLevel();

                    // Both character unlocks sit inside this below-level-6 branch. A Cellarius
                    // unlock takes the place of the level-based one.
                    if (cellariusUnlocked)
                        playerProgressionData.UnlockCharacter(cellarius);
                    else if (characterNewLevel > 0)
                    {
                        // The lookup uses the animated characterLevel, not characterNewLevel.
                        CharacterLevelUnlockables characterUnlock = currentCharacterProgression.GetCharacterLevelUnlockablesUnlockCharacterOnCurrentOrLowerLevels(characterLevel);

                        if (characterUnlock != null)
                            playerProgressionData.UnlockCharacter(characterUnlock.character);
                    }
                }

                // Unlock is called on every run that ends at level 6, including runs that started
                // there.
                if (characterNewLevel == 6)
                {
                    playerData.CurrentCharacter.CharacterAchievement.MasteryAchievementData.Unlock();

                    if (playerProgressionData.AllCharactersOnMaxLevel())
                        sixSidedMasteryAchievementData.Unlock();
                }
            }

            // Everything is saved before the try-again and main-menu buttons appear.
            EndOfTheRunSaving();
            tryAgainMainMenuButtonsHolder.SetActive(true);
            ReferenceSingleton<InputManager>.Instance.InitializeTryAgainMainMenuButtonsHolderJoystickInput(tryAgainMainMenuButtonsHolder.GetComponent<TryAgainMainMenuButtonsHolder>());
        }

        /// <summary>
        /// The seed save is removed first. StoreCachedFile stays last, after every other save call
        /// in this method.
        /// </summary>
        public void EndOfTheRunSaving()
        {
            //Remove run seed save
            saveSystem.DeleteRunSeedSave(true);

            if (!gameController.IsDemo)
            {
                // These are read before CheckAndSaveAnomalyLevelAndAstreaLevelUnlocked, which can
                // change progression values.
                bool astreaH = playerData.CurrentCharacterAstreasHeartEnabled;
                int astreaLevel = playerData.CurrentCharacterCurrentAstreaLevel;

                //Save difficulty unlocked in game references
                CheckAndSaveAnomalyLevelAndAstreaLevelUnlocked();

                //Save run statistics
                saveRunStatsComponent.SaveRunStats(victory, runScoreXP, astreaH, astreaLevel);
            }
      
            //Unity analitics event end of run
            SendEndOfTheRunAnalytics(victory, runScoreXP, characterBeforeScoreLevel, characterLevel);

            // Runs in both demo and full builds, like the calls below it.
            if (!playerData.DisableSentinelDiceTutorialRunWarning && currentCompanions.RuntimeCompanions.Count > 0)
                saveSystem.SaveSentinelTutorialWarningPlayed(true);

            if (playerData.SentinelShopTutorialShowed)
                saveSystem.SavePassedTroughSentinelShopFirstTime(true);

            // Called whatever the outcome and in every build.
            playerProgressionData.SetFirstTimePlayedDemo();

            //Save all in save file
            saveSystem.StoreCachedFile();
        }

        /// <summary>
        /// Public so it can be called with isStartingNewRun set; this class passes false.
        /// </summary>
        public void SendEndOfTheRunAnalytics(bool victory, int runScoreXP, int characterBeforeScoreLevel, int characterLevel, bool isStartingNewRun = false)
        {
            // Sent only when an agreement key exists and its stored value is true.
            if (saveSystem.HasAgreementSaveKey() && saveSystem.LoadAgreement())
                victoryDefeatAnalytics.RunEndedAnalytics(victory, runScoreXP, characterBeforeScoreLevel, characterLevel, isStartingNewRun);
        }

        private void CheckAndSaveAnomalyLevelAndAstreaLevelUnlocked()
        {
            CharacterProgression currentCharacterProgression = playerData.CurrentCharacter.CharacterProgression;

            if (anomalyLevelUnlocked)
            {
                // An unlocked value of -1 means no anomaly level is open, so the first unlock sets
                // 1 and 0 and saves. The increment branch makes no save call of its own.
                if (currentCharacterProgression.UnlockedAnomalyLevel == -1)
                {
                    currentCharacterProgression.UnlockedAnomalyLevel = 1;
                    currentCharacterProgression.CurrentAnomalyLevel = 0;
                    saveSystem.SaveCurrentAnomalyLevelCurrentCharacter();
                }
                else if (currentCharacterProgression.CurrentAnomalyLevel != anomalyLevel.MaxNonHiddenLevel) currentCharacterProgression.UnlockedAnomalyLevel++;
            }

            if (victory)
            {
                // With CurrentAreaIndex 2 the run is saved as defeated with true; any other area
                // saves false.
                if (mapHandler.CurrentAreaIndex == 2)
                {
                    saveSystem.SaveCurrentCharacterAnomalyAndAstreaLevelDefeated(true);
                    victoryDefeatAnalytics.AstreaHeartProgressionAnalytics(characterBeforeScoreLevel);
                    playerProgressionData.AstreaHeartReachedCurrentCharacter();

                    // Astrea levels open for every character at once, the first time all
                    // characters have reached the heart.
                    if (playerProgressionData.AllCharactersReachedAstreaHeart() && currentCharacterProgression.UnlockedAstreaLevel == -1)
                        playerProgressionData.SetAndSaveAllCharactersCurrentAndUnlockedAstreaLevel(1);

                    CheckPlayerDefeatedMaxNonHiddenAnomalyLevel();
                    CheckPlayerDefeatedHiddenAnomalyLevel();
                }
                else
                {
                    saveSystem.SaveCurrentCharacterAnomalyAndAstreaLevelDefeated(false);

                    // Applies the astrea flag from CheckAnomalyAndAstreaLevelUnlocked, unless the
                    // current level is already max non-hidden.
                    if (astreaLevelUnlocked && currentCharacterProgression.CurrentAstreaLevel != astreaLevel.MaxNonHiddenLevel) 
                        playerData.CurrentCharacter.CharacterProgression.UnlockedAstreaLevel++;

                    CheckPlayerDefeatedMaxNonHiddenAnomalyLevel();
                    CheckPlayerDefeatedHiddenAnomalyLevel();
                    CheckPlayerDefeatedMaxNonHiddenAstreaLevel();
                    CheckPlayerDefeatedHiddenAstreaLevel();

                    // The first win at max non-hidden anomaly and astrea together raises every
                    // character's unlocked levels, but only when all the others already did it.
                    // The flag is saved so this happens once per character.
                    if (!currentCharacterProgression.MaxNonHiddenAnomalyAndAstreaDefeatedAtTheSameTime && currentCharacterProgression.CurrentAnomalyLevel == anomalyLevel.MaxNonHiddenLevel && currentCharacterProgression.CurrentAstreaLevel == astreaLevel.MaxNonHiddenLevel)
                    {
                        if (playerProgressionData.AllCharactersButCurrentDefeatedMaxNonHiddenAnomalyAndAstreaDefeatedAtTheSameTime())
                            playerProgressionData.IncreaseAndSaveAllCharactersUnlockedAnomalyLevelAndAstreaLevel();

                        currentCharacterProgression.MaxNonHiddenAnomalyAndAstreaDefeatedAtTheSameTime = true;
                        saveSystem.SaveCurrentCharacterMaxNonHiddenAnomalyAndAstreaDefeatedAtTheSameTimeSaveString();
                    }
                }
            }
            else if (mapHandler.IsOnAstreasHeart)
            {
                // A defeat at the heart still saves the levels as defeated with true and checks
                // the anomaly milestones.
                saveSystem.SaveCurrentCharacterAnomalyAndAstreaLevelDefeated(true);
                CheckPlayerDefeatedMaxNonHiddenAnomalyLevel();
                CheckPlayerDefeatedHiddenAnomalyLevel();
            }

            // Runs in every case, including a defeat outside the heart with nothing unlocked.
            saveSystem.ShareAnomalyAndAstreaLevelBetweenAllCharacters();
        }

        /// <summary>
        /// Each of these four checks sets its flag and saves it once. A "hidden" level here means
        /// the last index of DifficultyLevelDatas.
        /// </summary>
        private void CheckPlayerDefeatedMaxNonHiddenAnomalyLevel()
        {
            CharacterProgression currentCharacterProgression = playerData.CurrentCharacter.CharacterProgression;

            if (!currentCharacterProgression.MaxNonHiddenAnomalyLevelDefeated && currentCharacterProgression.CurrentAnomalyLevel == anomalyLevel.MaxNonHiddenLevel)
            {
                currentCharacterProgression.MaxNonHiddenAnomalyLevelDefeated = true;
                saveSystem.SaveCurrentCharacterMaxNonHiddenAnomalyLevelDefeated();
            }
        }
        private void CheckPlayerDefeatedHiddenAnomalyLevel()
        {
            CharacterProgression currentCharacterProgression = playerData.CurrentCharacter.CharacterProgression;

            if (!currentCharacterProgression.AnomalyLevelHiddenDefeated && currentCharacterProgression.CurrentAnomalyLevel == anomalyLevel.DifficultyLevelDatas.Length - 1)
            {
                currentCharacterProgression.AnomalyLevelHiddenDefeated = true;
                saveSystem.SaveCurrentCharacterAnomalyLevelHiddenDefeated();
            }
        }

        private void CheckPlayerDefeatedMaxNonHiddenAstreaLevel()
        {
            CharacterProgression currentCharacterProgression = playerData.CurrentCharacter.CharacterProgression;

            if (!currentCharacterProgression.MaxNonHiddenAstreaLevelDefeated && currentCharacterProgression.CurrentAstreaLevel == astreaLevel.MaxNonHiddenLevel)
            {
                currentCharacterProgression.MaxNonHiddenAstreaLevelDefeated = true;
                saveSystem.SaveCurrentCharacterMaxNonHiddenAstreaLevelDefeated();
            }
        }
        private void CheckPlayerDefeatedHiddenAstreaLevel()
        {
            CharacterProgression currentCharacterProgression = playerData.CurrentCharacter.CharacterProgression;

            if (!currentCharacterProgression.AstreaLevelHiddenDefeated && currentCharacterProgression.CurrentAstreaLevel == astreaLevel.DifficultyLevelDatas.Length - 1)
            {
                playerData.CurrentCharacter.CharacterProgression.AstreaLevelHiddenDefeated = true;
                saveSystem.SaveCurrentCharacterAstreaLevelHiddenDefeated();
            }
        }

        public bool IsCellariusUnlockedDemo() => cellarius.CharacterProgression.CharacterUnlocked;

        /// <summary>
        /// A demo path that hides the score and gauge panels and shows only the Cellarius unlock.
        /// </summary>
        public void DemoUnlockCellariusAnimation()
        {
            scoreXPPanel.gameObject.SetActive(false);
            characterXPGaugePanel.gameObject.SetActive(false);

            gameObject.SetActive(true);
            fadeCanvasGroup.Fade(true);
            unlockablesPanel.InitializeCharacterUnlockedOnly(cellarius);
        }
    }
}
