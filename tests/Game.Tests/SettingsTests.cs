using Astrea;
using TMPro;
using UnityEngine;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // Settings changed in the main menu and applied come back after a restart.
    public class SettingsTests
    {
        [Fact]
        public void AppliedSettingsComeBackAfterARestart()
        {
            FreshProcess();
            string dataPath = TestGame.Start();
            TestGame.Type("click Yes", "click Skip", "click Title", "click Settings");
            // The master volume, one step down with the keyboard (the first press switches to it).
            TestGame.Type("press MoveDown", "press MoveDown", "press MoveLeft");
            TestGame.Type("click GraphicsTab", "click ScreenModeDropdown", "click Item 2: Settings_Windowed",
                "click GameplayTab", "click RunTimerToggle",
                "click AccessibilityTab", "click LanguageDropdown", "click Item 4: Language_French", "click Apply");
            Assert.Equal(0.95f, Find<Slider>("MasterSlider").value, 3);

            FreshProcess();
            TestGame.Start(dataPath);
            Assert.Equal(FullScreenMode.Windowed, Screen.fullScreenMode);
            Assert.Equal("fr", LocalizationSettings.SelectedLocale.Identifier.Code);
            TestGame.Type("click Title", "click Settings");
            Assert.Equal(0.95f, Find<Slider>("MasterSlider").value, 3);
            Assert.Equal(2, Find<TMP_Dropdown>("ScreenModeDropdown").value);
            Assert.True(Find<Toggle>("RunTimerToggle").isOn);
            Assert.Equal(LanguagesIndexes.FRENCH_INDEX, Find<TMP_Dropdown>("LanguageDropdown").value);
        }

        [Fact]
        public void ARemappedKeyIsKeptAfterARestart()
        {
            FreshProcess();
            string dataPath = TestGame.Start();
            // UIChoose (mouse controls) bound to K in the control mapper's listening window.
            TestGame.Type("click Yes", "click Skip", "click Title", "click Settings", "click ControlsTab", "click UIChooseKey1", "key K", "click Apply");

            FreshProcess();
            TestGame.Start(dataPath);
            TestGame.Type("click Title", "click Settings", "click ControlsTab");
            Assert.Equal("K", Find<TMP_Text>("UIChooseKey1").text);
            // K chooses now: the first press switches to the keyboard, the second opens New Game.
            TestGame.Type("click Back", "key K", "key K");
            Assert.True(Find<RectTransform>("CharacterSelection").gameObject.activeSelf);
        }

        // Pause stops the battle's input; Main Menu from pause keeps the run, and the continued
        // battle runs again.
        [Fact]
        public void MainMenuFromPauseKeepsTheRunContinuable()
        {
            FreshProcess();
            TestGame.StartRun();
            TestGame.Type("click Node_0_0", "click Pause");
            Assert.False(InputManager.Instance.IsBattleInputEnabled);

            TestGame.Type("click MainMenu", "click Yes", "wait 3", "click Title", "click Continue", "wait 5");
            Assert.True(Find<Button>("EndTurn").interactable);
        }

        // What a new process starts with: the game's once-per-process flags and the screen.
        static void FreshProcess()
        {
            GameInitializer.ResetInitialize();
            SettingsPanel.alreadyInitialized = false;
            LanguagesIndexes.CurrentLanguageIndex = LanguagesIndexes.ENGLISH_INDEX;
            Screen.fullScreenMode = FullScreenMode.FullScreenWindow;
        }

        static T Find<T>(string name) where T : Component
        {
            foreach (T component in Object.FindObjectsOfType<T>(true))
            {
                if (component.name == name) return component;
            }
            return null;
        }
    }
}
