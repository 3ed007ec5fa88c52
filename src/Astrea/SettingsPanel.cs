/*
 * Coordinates the settings sub-panels. Initialize loads graphics, audio, gameplay, controls and
 * accessibility in turn and saves them once on first play. Apply saves every panel and then
 * commits through SaveSystem. Revert restores every panel's cached values. A static flag makes
 * later Initialize calls only refresh graphics and accessibility controls instead of reapplying
 * them.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
        public class SettingsPanel : MonoBehaviour
        {
                [SerializeField] private AudioSettings audioSettings = default;
                [SerializeField] private GraphicsSettings graphicsSettings = default;
                [SerializeField] private CanvasGameplay canvasGameplay = default;
                [SerializeField] private CanvasControls canvasControls = default;
                [SerializeField] private CanvasAccessibility canvasAccessibility = default;

                [SerializeField] private SaveSystem saveSystem = null;

                /// <summary>
                /// Being static, the flag is shared by all instances. It is false only before the
                /// first completed Initialize.
                /// </summary>
                public static bool alreadyInitialized = false;
                public async void Initialize()
                {
                        // False on the first call, so graphics and accessibility apply their
                        // settings; true afterwards, so they only update their controls.
                        bool isReloadSettings = alreadyInitialized;

                        //initialize all settings
                        graphicsSettings.Initialize(isReloadSettings);
                        //initialize sounds here to avoid unity crashes,
                        //has to be manually called from GameInitializer.cs
                        audioSettings.InitializeSounds();
                        canvasGameplay.Initialize();
                        canvasControls.Initialize();
                        canvasAccessibility.Initialize(isReloadSettings);

                        if (saveSystem.FirstTimePlaying())
                        {
                                SaveSettings(false);
                        }


                        alreadyInitialized = true;
                }

                /// <summary>
                /// Every sub-panel saves before saveSystem.SaveSettings is called. The feedback
                /// flag is true from the Apply button and false for the first-play save.
                /// </summary>
                void SaveSettings(bool feedback)
                {
                        graphicsSettings.SaveGraphicSetting();
                        audioSettings.SaveAudioSetting();
                        canvasGameplay.SaveSettings();
                        canvasControls.SaveSettings();
                        canvasAccessibility.SaveSettings();

                        saveSystem.SaveSettings(feedback);
                }

                public void ApplyButtonPressed()
                {
                        SaveSettings(true);
                }
                public void RevertButtonPressed()
                {
                        graphicsSettings.ResetGraphicSettings();
                        audioSettings.ResetAudioSettings();
                        canvasGameplay.ResetSettings();
                        canvasControls.ResetSettings();
                        canvasAccessibility.ResetSettings();
                }


        }
}
