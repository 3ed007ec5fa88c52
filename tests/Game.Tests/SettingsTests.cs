using Astrea;
using TMPro;
using UnityEngine;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // Issue 20: settings changed in the main menu and applied come back after a restart.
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
