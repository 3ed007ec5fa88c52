/*
 * Manages the graphics options: quality level, resolution, screen mode, frame-rate cap and vsync.
 * Initialize rebuilds or fills each control from SaveSystem, defaulting when a key is missing, and
 * applies the value to Unity unless onlyVisual is true. The public Set methods apply a single
 * value. Private cache fields snapshot the controls at Initialize (except on first play) and in
 * SaveGraphicSetting. ResetGraphicSettings restores and reapplies from those caches, and the Save
 * methods write them to SaveSystem, storing the resolution as width and height rather than an
 * index.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
        public class GraphicsSettings : MonoBehaviour
        {
                [Header("Dropdown Localizers")]
                [SerializeField] private DropdownLocalizer[] dropdownLocalizers = default;
                [Header("Components")]
                [SerializeField] private TMP_Dropdown qualityDropdown = default;
                [SerializeField] private TMP_Dropdown resolutionDropdown = default;
                [SerializeField] private TMP_Dropdown screenDropdown = default;
                [SerializeField] private TMP_Dropdown fpsDropdown = default;
                [SerializeField] private Toggle vsyncToggle = default;
                [SerializeField] private Canvas graphicsCanvas = default;
                [Header("Save System")]
                [SerializeField] private SaveSystem saveSystem = null;

                /// <summary>
                /// Hold the last applied state: indices for the dropdowns and the vsync toggle
                /// value.
                /// </summary>
                int qualityCache;
                int resolutionCache;
                int screenCache;
                int fpsCache;
                bool vsyncCache;

                /// <summary>
                /// The mode passed to Screen.SetResolution, set by LoadScreenModes and SetScreen.
                /// </summary>
                FullScreenMode fullScreenMode;

                /// <summary>
                /// Screen dropdown indices map to these modes in order: 0 exclusive, 1 fullscreen
                /// window, 2 windowed.
                /// </summary>
                List<FullScreenMode> modeOptions = new List<FullScreenMode> { FullScreenMode.ExclusiveFullScreen, FullScreenMode.FullScreenWindow, FullScreenMode.Windowed };
                /// <summary>
                /// Sizes behind the resolution dropdown, in the same order as its options; rebuilt
                /// by LoadResolutions.
                /// </summary>
                List<Resolution> resolutions = new List<Resolution>();
                /// <summary>
                /// Frame rates parsed from the numeric fps dropdown options; rebuilt by LoadFps.
                /// </summary>
                List<int> fpsOptions = new List<int> { };

                /// <summary>
                /// Compares size only; refresh rate is ignored.
                /// </summary>
                bool EqualsResolution(Resolution a, Resolution b)
                {
                        return a.width == b.width && a.height == b.height;
                }

                /// <summary>
                /// In exclusive fullscreen the display mode comes from Screen.currentResolution.
                /// Otherwise the window size from Screen.width and Screen.height is used.
                /// SetResolution compares against this value.
                /// </summary>
                Resolution GetCurrentResolution()
                {
                        if (Screen.fullScreenMode == FullScreenMode.ExclusiveFullScreen)
                        {
                                return Screen.currentResolution;
                        }
                        else
                        {
                                Resolution r = new Resolution
                                {
                                        width = Screen.width,
                                        height = Screen.height
                                };

                                return r;
                        }
                }

                /// <summary>
                /// With onlyVisual true, controls are only refreshed from the save; SettingsPanel
                /// passes true on every call after its first. On first play the caches are not
                /// taken here. SettingsPanel's first-play save fills them through
                /// SaveGraphicSetting.
                /// </summary>
                public void Initialize(bool onlyVisual)
                {
                        InitializeDropdownsLocalizers();
                        LoadQuality(onlyVisual);
                        LoadResolutions(onlyVisual);
                        LoadScreenModes(onlyVisual);
                        LoadFps(onlyVisual);
                        LoadVSync(onlyVisual);

                        if (!saveSystem.FirstTimePlaying())
                        {
                                CacheValues();
                        }
                }

                private void InitializeDropdownsLocalizers()
                {
                        for (int i = 0; i < dropdownLocalizers.Length; i++)
                        {
                                dropdownLocalizers[i].Initialize();
                        }
                }

                public void GraphicsTabPressed()
                {
                        graphicsCanvas.gameObject.SetActive(true);
                        graphicsCanvas.enabled = true;
                }
                public void OtherTabPressed()
                {
                        graphicsCanvas.gameObject.SetActive(false);
                        graphicsCanvas.enabled = false;
                }

                #region Quality

                /// <summary>
                /// Defaults to index 1 without a save. SetValueWithoutNotify keeps the dropdown
                /// from raising its change event, so the level is applied only by SetQuality below.
                /// </summary>
                void LoadQuality(bool onlyVisual)
                {
                        int qualityIndex = -1;
                        if (saveSystem.HasQualitySaveKey())
                        {
                                qualityIndex = saveSystem.LoadQuality();
                        }
                        else
                        {
                                qualityIndex = 1;
                        }

                        qualityDropdown.SetValueWithoutNotify(qualityIndex);

                        if (onlyVisual == true)
                        {
                                return;
                        }
                        //updates to set the changes
                        SetQuality(qualityIndex);
                }

                void SetQuality(int index)
                {
                        // The dropdown's option count is the bound, so an index past it leaves the
                        // quality level unchanged.
                        if (index >= 0 && index < qualityDropdown.options.Count)
                        {
                                QualitySettings.SetQualityLevel(index);
                        }
                }

                void SaveQuality()
                {
                        saveSystem.SaveQuality(qualityCache);
                }

                #endregion


                #region Resolution
                /// <summary>
                /// Keeps those sizes from a fixed ascending 16:9 list that fit the main display.
                /// Widths and heights both ascend, so every rejected entry comes after the kept
                /// ones and indexMax ends on the last kept index. For example, a 1920x1080 display
                /// keeps six and indexMax is 5.
                /// </summary>
                void LoadResolutions(bool onlyVisual)
                {
                        Resolution[] allResolutions = new Resolution[]
                                {
                                CreateResolution(426, 240),
                                CreateResolution(640, 360),
                                CreateResolution(854, 480),
                                    CreateResolution(1280, 720),
                                    CreateResolution(1600, 900),
                                        CreateResolution(1920, 1080),
                                        CreateResolution(2560, 1440),
                                     CreateResolution(3840, 2160),
                                };

                        resolutionDropdown.ClearOptions();
                        resolutions.Clear();
                        int indexMax = -1;

                        List<string> options = new List<string>();
                        string option = "";
                        for (int i = 0; i < allResolutions.Length; i++)
                        {
                                option = $"{allResolutions[i].width} x {allResolutions[i].height}";

                                // Skips a label already added, so each label appears once.
                                if (options.Contains(option))
                                {
                                        continue;
                                }
                                //resolution is not supported if its higher than
                                //current system resolution
                                if (allResolutions[i].height > Display.main.systemHeight ||
                                    allResolutions[i].width > Display.main.systemWidth)
                                {
                                        continue;
                                }

                                resolutions.Add(allResolutions[i]);
                                options.Add(option);

                                //find later saved resolution, but this is a safe
                                //assumption incase resolution not found, when plugging
                                //out monitors from PC
                                indexMax = i;
                        }

                        resolutionDropdown.AddOptions(options);

                        //gets base resolution, either from base values or save data
                        if (saveSystem.HasResolutionWidthSaveKey())
                        {
                                int width = saveSystem.LoadResolutionWidth();
                                int height = saveSystem.LoadResolutionHeight();

                                Resolution savedResolution = new Resolution();

                                savedResolution.width = width;
                                savedResolution.height = height;

                                // Holds the largest fitting index so it can be restored when
                                // FindIndex returns -1. For example, a saved 2560x1440 on a
                                // 1920x1080 display falls back to index 5.
                                int tempMaxIndex = indexMax;

                                //if index off range
                                indexMax = resolutions.FindIndex(
                                        (res) =>
                                        {
                                                return EqualsResolution(res, savedResolution);
                                        });

                                //if saved resolution is surpassing screen supported resolutions, then use the last one,
                                //this happens when user had a monitor and higher resolution and played with it,
                                //then saved. But later unplugged that monitor and play on main screen, in these cases
                                //use the last base resolution
                                if (indexMax == -1)
                                {
                                        indexMax = tempMaxIndex;
                                }
                        }

                        // If no size fits the display, indexMax stays -1, the dropdown value is
                        // untouched and SetResolution below does nothing.
                        if (indexMax >= 0)
                        {
                                resolutionDropdown.value = indexMax;
                        }
                        resolutionDropdown.RefreshShownValue();

                        if (onlyVisual) return;

                        SetResolution(indexMax);
                }

                Resolution CreateResolution(int width, int heigth)
                {
                        Resolution r = new Resolution();
                        r.width = width;
                        r.height = heigth;
                        return r;
                }

                /// <summary>
                /// Skips Screen.SetResolution when the current size already matches. It passes the
                /// fullScreenMode field, so the mode chosen last by LoadScreenModes or SetScreen is
                /// kept.
                /// </summary>
                public void SetResolution(int index)
                {
                        if (index >= 0 && index < resolutions.Count)
                        {
                                Resolution res = resolutions[index];
                                if (!EqualsResolution(GetCurrentResolution(), res))
                                {
                                        Screen.SetResolution(res.width, res.height, fullScreenMode);
                                }

                        }
                }

                /// <summary>
                /// Stored as width and height so LoadResolutions can match it even when the list of
                /// fitting sizes differs between sessions.
                /// </summary>
                void SaveResolution()
                {
                        Resolution r = resolutions[resolutionCache];
                        saveSystem.SaveResolutionWidth(r.width);
                        saveSystem.SaveResolutionHeight(r.height);
                }

                #endregion


                #region Screen mode

                void LoadScreenModes(bool onlyVisual)
                {
                        // Resets the field before loading. Without a save, the default index is
                        // that of FullScreenWindow, which is 1.
                        fullScreenMode = FullScreenMode.ExclusiveFullScreen;
                        int modeIndex = -1;
                        if (saveSystem.HasScreenModeSaveKey())
                        {
                                modeIndex = saveSystem.LoadScreenMode();
                        }
                        else
                        {
                                modeIndex = modeOptions.FindIndex(
                                        (mode) =>
                                        {
                                                return mode == FullScreenMode.FullScreenWindow;
                                        });
                        }

                        screenDropdown.SetValueWithoutNotify(modeIndex);

                        if (onlyVisual == true)
                        {
                                return;
                        }
                        SetScreen(modeIndex);
                }


                /// <summary>
                /// Compares the size per ratio unit. 1920x1080 gives 120 and 120 for 16:9 and
                /// matches; 2560x1080 gives 160 and 120 and does not.
                /// </summary>
                bool IsOnAspectRatio(float width, float height, float wProportion, float hProportion)
                {
                        return width / wProportion == height / hProportion;
                }

                public void SetScreen(int index)
                {
                        // Out-of-range indices are ignored. If the chosen mode is already active,
                        // only the field is updated.
                        if (index < 0) return;
                        if (index >= modeOptions.Count) return;

                        fullScreenMode = modeOptions[index];
                        if (fullScreenMode == Screen.fullScreenMode)
                        {
                                return;
                        }

                        //if option selected is exclusive fullscreen,
                        //check if screen aspect ratio is at 16:9, if so then
                        //go with exclusive
                        //if its not 16:9 aspect ratio go with windowed fullscreen
                        if (fullScreenMode == FullScreenMode.ExclusiveFullScreen)
                        {
                                if (!IsOnAspectRatio(Display.main.systemWidth, Display.main.systemHeight, 16f, 9f))
                                {
                                        //loading from file? if so then dont overwrite it yet 
                                        if (Screen.fullScreenMode == FullScreenMode.FullScreenWindow)
                                        {
                                                fullScreenMode = FullScreenMode.FullScreenWindow;
                                                return;
                                        }
                                        fullScreenMode = FullScreenMode.FullScreenWindow;
                                }
                        }

                        Screen.fullScreenMode = fullScreenMode;
                }

                void SaveScreen()
                {
                        saveSystem.SaveScreenMode(screenCache);
                }
                #endregion

                #region fps
                /// <summary>
                /// fpsIsOn is true when no fps index is saved. Only option texts that parse as
                /// integers enter fpsOptions. Without a save, the option equal to the monitor
                /// refresh rate is picked, or else the last option equal to 60. For example,
                /// options 30, 60 and 120 on a 144 Hz monitor give index 1.
                /// </summary>
                void LoadFps(bool onlyVisual)
                {
                        fpsOptions = new List<int>();
                        int fpsIndex = -1;
                        bool fpsIsOn = !saveSystem.HasFpsIndexSaveKey();
                        //parse the numeric options of the dropdown and
                        //at the same time find base configuration, either the monitor refresh rate or the current target
                        for (int i = 0; i < fpsDropdown.options.Count; i++)
                        {
                                int refreshRateMonitor = 0;
                                if (int.TryParse(fpsDropdown.options[i].text, out refreshRateMonitor))
                                {
                                        fpsOptions.Add(refreshRateMonitor);
                                        if (fpsIsOn)
                                        {
                                                if (Screen.currentResolution.refreshRate == refreshRateMonitor)
                                                {
                                                        fpsIndex = i;
                                                }
                                        }
                                        else
                                        {
                                                if (Application.targetFrameRate == refreshRateMonitor)
                                                {
                                                        fpsIndex = i;
                                                }
                                        }
                                }
                        }

                        //get from save if it exists
                        int index = -1;
                        if (!fpsIsOn)
                        {
                                index = saveSystem.LoadFpsIndex();

                                if (!onlyVisual)
                                {
                                        SetFps(index);
                                }
                        }
                        //else use bases
                        else
                        {
                                if (fpsIndex == -1)
                                {
                                        for (int i = 0; i < fpsOptions.Count; i++)
                                        {
                                                if (fpsOptions[i] == 60) fpsIndex = i;
                                        }
                                }

                                index = fpsIndex;

                                if (!onlyVisual)
                                {
                                        SetFps(index);
                                }
                        }



                        // Set through value rather than SetValueWithoutNotify; RefreshShownValue
                        // then updates the caption.
                        fpsDropdown.value = index;
                        fpsDropdown.RefreshShownValue();
                }

                /// <summary>
                /// Indexes fpsOptions; an index such as -1 leaves Application.targetFrameRate
                /// unchanged.
                /// </summary>
                public void SetFps(int index)
                {
                        if (index >= 0 && index < fpsOptions.Count)
                        {
                                Application.targetFrameRate = fpsOptions[index];
                        }
                }

                void SaveFpsIndex()
                {
                        saveSystem.SaveFpsIndex(fpsCache);
                }
                #endregion

                #region vsync
                /// <summary>
                /// Loaded without a key check. The value goes to the toggle and, unless onlyVisual,
                /// to QualitySettings.vSyncCount as 1 or 0.
                /// </summary>
                void LoadVSync(bool onlyVisual)
                {
                        bool syncEnabled = saveSystem.LoadVsync();

                        vsyncToggle.isOn = syncEnabled;

                        if (onlyVisual == true)
                        {
                                return;
                        }
                        QualitySettings.vSyncCount = syncEnabled ? 1 : 0;
                }

                public void SetVSync(bool enabled)
                {
                        QualitySettings.vSyncCount = enabled ? 1 : 0;
                }

                public void SaveVSync()
                {
                        saveSystem.SaveVsync(vsyncCache);
                }
                #endregion

                /// <summary>
                /// Snapshots the controls' current values; the caches later drive both reverting
                /// and saving.
                /// </summary>
                void CacheValues()
                {
                        qualityCache = qualityDropdown.value;
                        resolutionCache = resolutionDropdown.value;
                        screenCache = screenDropdown.value;
                        fpsCache = fpsDropdown.value;
                        vsyncCache = vsyncToggle.isOn;
                }


                /// <summary>
                /// Restores the controls from the caches, then applies each value through its Set
                /// method so the running game matches them.
                /// </summary>
                public void ResetGraphicSettings()
                {
                        qualityDropdown.value = qualityCache;
                        resolutionDropdown.value = resolutionCache;
                        screenDropdown.value = screenCache;
                        fpsDropdown.value = fpsCache;
                        vsyncToggle.isOn = vsyncCache;

                        SetQuality(qualityCache);
                        SetResolution(resolutionCache);
                        SetScreen(screenCache);
                        SetFps(fpsCache);
                        SetVSync(vsyncCache);
                }

                public void SaveGraphicSetting()
                {
                        // Must run first, because the Save methods write the caches rather than
                        // the controls; without it the previous values would be written.
                        CacheValues();

                        SaveQuality();
                        SaveResolution();
                        SaveScreen();
                        SaveFpsIndex();
                        SaveVSync();
                }
        }
}
