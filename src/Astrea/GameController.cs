/*
 * Runs the run lifecycle from a shared asset: it starts, continues or retries runs, moves between
 * scenes and resets run assets to their start state. A new run clears the current character's
 * battle-slot mod sets, copies each saved mod selection into its battle slot, may force tutorial
 * setup, and then raises the scene-load event with isNewRun recorded. Leaving the battle scene is
 * deferred one frame so pause, time scale, music and sound can be reset first. Most flows end by
 * scheduling a backup file write one frame later.
 */
using FMODUnity;
using GalreNia;
using GalreNia.Events;
using GalreNia.Variables;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;
using Steamworks;
using Unity.Services.Analytics;
using Astrea.GameStates;
using Astrea.BattleActions;

namespace Astrea
{
    [CreateAssetMenu(fileName = "GameController", menuName = "Data/Handlers/GameController", order = 0)]
    public class GameController : ScriptableObject
    {
        [Header("Assets")]
        [SerializeField] PlayerData playerData = default;
        [SerializeField] MapHandler mapHandler = default;
        [SerializeField] PlayerDiceInventoryData dicePool = default;
        [SerializeField] PlayerDiceInventoryData diceBag = default;
        [SerializeField] PlayerDiceInventoryData discard = default;
        [SerializeField] PlayerDiceInventoryData oncePerBattleDice = default;
        [SerializeField] PlayerCurrentOmens currentOmens = default;
        [SerializeField] CurrentCompanions currentCompanions = default;
        [SerializeField] DrawDicesState drawDicesState = default;
        [SerializeField] PlayerRunData playerRunData = default;
        [SerializeField] PlayerCurrentRunes playerCurrentRunes = default;
        [SerializeField] SaveSystem saveSystem = default;
        [SerializeField] BoolReference shuffleOmenActiveBoolReference = default;
        [SerializeField] OmensListsList omensListsList = default;
        [SerializeField] DicesRewardsListsList dicesRewardsListsList = default;
        [SerializeField] PlayerScoreXPData playerScoreXPData = default;
        [SerializeField] RepeatedEventsList repeatedEventsList = default;
    
        [Header("Events")]
        [SerializeField] IntEvent OnFadeTransitionLoadSceneAsync = default;
        [SerializeField] VoidEvent OnTurnContinueGameButtonOn = default;
        [SerializeField] VoidEvent OnStopCurrentBGM = default;
        
        [Header("Demo")]
        [SerializeField] bool isDemo;
        [SerializeField] Character cellariusCharacter;
        [SerializeField] bool isEventDemo;

        [Header("Release Build with Debug")]
        [SerializeField] bool isReleaseBuildWithDebug;
        public bool IsDemo => isDemo; public void SetDemo(bool value) => isDemo = value;
        public bool IsEventDemo => isEventDemo;
        public bool IsReleaseBuildWithDebug => isReleaseBuildWithDebug;
        public void SetIsReleaseBuildWithDebug(bool value) => isReleaseBuildWithDebug = value;
        public bool IsNewRun => isNewRun;
        public void SetIsNewRun(bool value) => isNewRun = value;
        public bool IsDailyRun => isDailyRun;
        public void SetIsDailyRun(bool value) => isDailyRun = value;
        public bool IsModEnabled => isModEnabled;
        public void SetModEnabled(bool value) => isModEnabled = value;

        [Header("Debug")]
        [SerializeField] BattleCorruptedAnimals currentBattleCorruptedAnimals;
        /// <summary>
        /// These fields are not serialized, so they hold runtime state set through the public
        /// setters and are not stored in the asset.
        /// </summary>
        bool isNewRun;
        bool isDailyRun;
        bool isModEnabled;

        /// <summary>
        /// The order matters. Old battle-slot mod sets are deleted before the selections are copied
        /// in, so a kind with no current selection starts empty instead of keeping the previous
        /// run's set. The tutorial check can rewrite map state before the battle scene load is
        /// raised.
        /// </summary>
        public void NewGame()
        {
            ResetModsInBattle();
            SaveSetModSelection();
            CheckTutorial();
            GoToBattleScene(true);
            StoreBackup();
        }

        /// <summary>
        /// Each battle-slot key is deleted only if it exists. This covers virtues, starter dice,
        /// blessings and sentinels, all keyed by the current character's name.
        /// </summary>
        void ResetModsInBattle()
        {
            string characterName = playerData.CurrentCharacter.CharacterName;
            if (saveSystem.HasModVirtuesSetBattleSaveKey(characterName))
                saveSystem.DeleteModVirtuesSetBattleSaveKey(characterName);
            if (saveSystem.HasModStarterDiceSetBattleSaveKey(characterName))
                saveSystem.DeleteModStarterDiceSetBattleSaveKey(characterName);
            if (saveSystem.HasModBlessingsSetBattleSaveKey(characterName))
                saveSystem.DeleteModBlessingsSetBattleSaveKey(characterName);
            if (saveSystem.HasModSentinelsSetBattleSaveKey(characterName))
                saveSystem.DeleteModSentinelsSetBattleSaveKey(characterName);
        }

        /// <summary>
        /// Copies each saved selection into its battle slot. Any kind that has no selection key is
        /// skipped.
        /// </summary>
        void SaveSetModSelection()
        {
            SaveStarterDiceSetModSelection();
            SaveVirtueSetModSelection();
            SaveBlessingsSetModSelection();
            SaveSentinelsSetModSelection();
        }

        void SaveStarterDiceSetModSelection()
        {
            var characterName = playerData.CurrentCharacter.CharacterName;
            if (saveSystem.HasModStarterDiceSetSelectionSaveKey(characterName))
            {
                var modStarterDiceSetSave = saveSystem.LoadModStarterDiceSetSelection(characterName);
                saveSystem.SaveModStarterDiceSetBattle(modStarterDiceSetSave, characterName);
            }
        }

        void SaveVirtueSetModSelection()
        {
            var characterName = playerData.CurrentCharacter.CharacterName;
            if (saveSystem.HasModVirtuesSetSelectionSaveKey(characterName))
            {
                var modVirtuesSetSave = saveSystem.LoadModVirtuesSetSelection(characterName);
                saveSystem.SaveModVirtuesSetBattle(modVirtuesSetSave, characterName);
            }
        }

        void SaveBlessingsSetModSelection()
        {
            var characterName = playerData.CurrentCharacter.CharacterName;
            if (saveSystem.HasModBlessingsSetSelectionSaveKey(characterName))
            {
                var modBlessingsSetSave = saveSystem.LoadModBlessingsSetSelection(characterName);
                saveSystem.SaveModBlessingsSetBattle(modBlessingsSetSave, characterName);
            }
        }

        void SaveSentinelsSetModSelection()
        {
            var characterName = playerData.CurrentCharacter.CharacterName;
            if (saveSystem.HasModSentinelsSetSelectionSaveKey(characterName))
            {
                var modSentinelsSetSave = saveSystem.LoadModSentinelsSetSelection(characterName);
                saveSystem.SaveModSentinelsSetBattle(modSentinelsSetSave, characterName);
            }
        }

        /// <summary>
        /// Skips mod handling, the tutorial check and the backup, and only loads the battle scene
        /// as a new run.
        /// </summary>
        public void NewGameAfterTutorialEventDemo()
        {
            GoToBattleScene(true);
        }

        public void CheckTutorial()
        {
            // In an event demo, playing as cellariusCharacter never gets the tutorial setup,
            // whether or not the tutorial was already played.
            if (isDemo && isEventDemo && playerData.CurrentCharacter == cellariusCharacter) return;

            if (!saveSystem.PlayerAlreadyPlayedTutorial())
            {
                SetIsOnTutorial();
            }
        }

        /// <summary>
        /// Sets the map to tutorial setup at node 0 of area 0 and saves the on-battle flag as true.
        /// The method is also exposed as an inspector button.
        /// </summary>
        [Button] void SetIsOnTutorial()
        {
            mapHandler.SetOverrideSetBattleScene(true);
            mapHandler.SetTutorialSetup();
            mapHandler.MapPlayerTracker.CurrentAreaLevelIndex = 0;
            mapHandler.MapPlayerTracker.CurrentNodeIndex = 0;
            saveSystem.SaveOnBattle(true);
        }
        
        /// <summary>
        /// Loads the saved run before raising the scene load, with isNewRun false, so the battle
        /// scene starts from the restored state.
        /// </summary>
        [Button] public void ContinueGame()
        {
            LoadRun();
            GoToBattleScene(false);
            OnStopCurrentBGM.Raise();
            StoreBackup();
        }

        void LoadRun()
        {
            // Resets the discard and bag to their start-of-run state before the saved run data is
            // loaded.
            discard.OnResetToStartRunState();
            diceBag.OnResetToStartRunState();
            saveSystem.LoadRunData();
            // Rebuilds the unlocked blessing and dice reward lists for the current character after
            // the run data has loaded.
            omensListsList.PopulateCurrentCharacterUnlockedOmenTierOmenDatas(false);
            dicesRewardsListsList.PopulateAnyAndCurrentCharacterUnlockedDiceTierDiceList(false);
        }

        public void SetupContinueButton()
        {
            // The continue button needs both a stored run seed and a completed tutorial.
            if (saveSystem.HasRunSeedKey() && saveSystem.PlayerAlreadyPlayedTutorial())
            {
                OnTurnContinueGameButtonOn.Raise();
            }
        }

        /// <summary>
        /// Starts a fresh run without the mod reset and tutorial check that NewGame performs.
        /// </summary>
        public void TryAgain()
        {
            GoToBattleScene(true);
            StoreBackup();
        }

        public void GoToIntroCutscene()
        {
            // From the battle scene, cleanup runs first on a one-frame delay. From any other
            // scene, the fade-load event is raised at once.
            if (GameScenesUtils.IsBattleScene())
            {
                SaveBattleSceneAndGoToNextScene(GameScenesUtils.INTRO_CUTSCENE);
            }
            else OnFadeTransitionLoadSceneAsync.Raise(GameScenesUtils.INTRO_CUTSCENE);
        }

        public void GoToMainMenu()
        {
            if (GameScenesUtils.IsBattleScene())
            {
                SaveBattleSceneAndGoToNextScene(GameScenesUtils.MAIN_MENU);
            }
            else OnFadeTransitionLoadSceneAsync.Raise(GameScenesUtils.MAIN_MENU);
        }

        void SaveBattleSceneAndGoToNextScene(int nextScene)
        {
            // After one frame, clears the debug battle flag and the scene override, stops sound
            // and lifts pause. It sets timeScale back to 1 so the next scene does not start
            // frozen, then stops and resumes music, raises the load and schedules a backup.
            ReferenceSingleton<CoroutineHandler>.Instance.InvokeAfterFrame(() =>
            {
                SettingsPanel.alreadyInitialized = false;
                mapHandler.SetOverrideSetBattleScene(false);
                currentBattleCorruptedAnimals.DebugBattle = false;
                ReferenceSingleton<SFXHandler>.Instance.StopAllSFX();
                ReferenceSingleton<InputManager>.Instance.SetPauseGame(false);
                Time.timeScale = 1f;
                BackgroundMusic.instance.OnStopCurrentBGM();
                BackgroundMusic.instance.GameResume();
                OnFadeTransitionLoadSceneAsync.Raise(nextScene);
                StoreBackup();
            });
        }

        void GoToBattleScene(bool isNewRun)
        {
            // Records the flag on this shared asset before the load event, so the loaded scene can
            // read it through IsNewRun.
            SetIsNewRun(isNewRun);
            OnFadeTransitionLoadSceneAsync.Raise(GameScenesUtils.BATTLE_SCENE);
        }

        [Button]
        public void ResetAssetsToDefaultState()
        {
            // Generates a new seed first. The map is then reset and repopulated.
            playerRunData.GenerateSeed();

            mapHandler.OnResetToStartRunState();
            mapHandler.SetOverrideSetBattleScene(false);
            repeatedEventsList.OnResetToStartRunState();
            saveSystem.SaveRepeatedEvents(false);
            // Player data gets a partial reset before PopulateMap and the full reset after it.
            // Repeated events and the hidden anomaly flags are also cleared before the map is
            // populated.
            playerData.OnResetToStartRunStateBeforeMapPopulate();
            saveSystem.SaveHiddenAnomalyLevelSecondBossPackageName(false);
            saveSystem.SaveHiddenAnomalyLevelFirstBossDefeatedStartBattleOnSecondBoss(false);
            mapHandler.PopulateMap();

            //Reset Save Data Keys
            saveSystem.SaveOnBattle(false);
            playerData.OnResetToStartRunState();
            saveSystem.SaveAstreaFirstPhaseDefeatedStartBattleOnAstreaSecondPhase(false);
            saveSystem.ResetActiveStarIndexIntReference();

            playerRunData.OnResetToStartRunState();
            dicePool.OnResetToStartRunState();
            diceBag.OnResetToStartRunState();
            discard.OnResetToStartRunState();
            oncePerBattleDice.OnResetToStartRunState();
            currentOmens.OnResetToStartRunState();
            currentCompanions.OnResetToStartRunState();
            playerCurrentRunes.OnResetToStartRunState();
            playerScoreXPData.OnResetToStartRunState();
            drawDicesState.OnResetToStartRunState();

            shuffleOmenActiveBoolReference.SetValue(false);
            omensListsList.PopulateCurrentCharacterUnlockedOmenTierOmenDatas(false);
            dicesRewardsListsList.PopulateAnyAndCurrentCharacterUnlockedDiceTierDiceList(false);

            // Saves the reset state last, so the run data on disk matches the assets.
            saveSystem.SaveRunData();
        }

        void StoreBackup()
        {
            // Deferred by one frame, so the backup is written after the rest of the current
            // frame's work, including save calls made just before.
            ReferenceSingleton<CoroutineHandler>.Instance.InvokeAfterFrame(() =>
            {
                saveSystem.StoreBackupFile();
            });
        }
    }
}
