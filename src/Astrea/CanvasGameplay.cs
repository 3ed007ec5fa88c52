/*
 * Persists four gameplay options (run timer, no dice rolling, reward-animation skipping and battle
 * speed) through SaveSystem and mirrors them in UI controls. Initialize pushes the saved values,
 * or defaults, into the controls. SaveSettings compares each control with a private cache field
 * and, only for changed values, updates the cache, saves and raises that option's event.
 * ResetSettings copies the caches back into the controls. The caches therefore hold the last
 * loaded or applied values, and they tie load, save and revert together.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using GalreNia.Events;

namespace Astrea
{
        public class CanvasGameplay : MonoBehaviour
        {
                #region isToggled
                [Header("Save System")]
                [SerializeField] private SaveSystem saveSystem = default;
                [Header("Components")]
                [SerializeField] private Canvas gameplayCanvas = default;
                [Header("Battle Speed")]
                [SerializeField] private TMP_Dropdown battleSpeedTMPDropdown = default;
                [SerializeField] private DropdownLocalizer battleSpeedDropdownLocalizer = default;
                [SerializeField] private IntEvent OnBattleSpeedChanged = default;
                [Header("No Dice Rolling")]
                [SerializeField] private Toggle noDiceRollingToggle = default;
                [SerializeField] private BoolEvent OnNoDiceRollingToggle = default;
                [Header("Disable Reward Animations")]
                [SerializeField] private Toggle disableRewardAnimationsToggle = default;
                [SerializeField] private BoolEvent OnDisableRewardAnimationsToggle = default;
                [Header("Run Timer")]
                [SerializeField] private Toggle runTimerToggle = default;
                [SerializeField]
                private VoidEvent OnShowRunTimer = default;
                [SerializeField]
                private VoidEvent OnHideRunTimer = default;
                /// <summary>
                /// Each cache keeps its default (false or 0) when the save has no key. It is the
                /// value that the Save methods compare against and that ResetSettings restores.
                /// </summary>
                private bool cacheRunTimerSetting = false;
                private bool cacheNoDiceRollingSetting = false;
                private int cacheBattleSpeedIndex = 0;
                private bool cacheDisableRewardAnimationsSetting = false;

                #endregion
                #region settings



                /// <summary>
                /// The battle speed localizer is initialized before any control is filled. The
                /// loads only set control values and raise none of the gameplay events, so
                /// listeners hear only about changes made through SaveSettings.
                /// </summary>
                public void Initialize()
                {
                        battleSpeedDropdownLocalizer.Initialize();
                        LoadRunTimerSetting();
                        LoadDisableRewardAnimationsSetting();
                        LoadBattleSpeedSetting();
                        LoadNoDiceRollingSetting();
                }
                #endregion
                #region save settings

                /// <summary>
                /// With no save key the cache stays false, so a fresh save shows the run timer
                /// toggle off.
                /// </summary>
                void LoadRunTimerSetting()
                {
                        //check save file
                        if (saveSystem.HasRunTimerSettingSaveKey())
                        {
                                cacheRunTimerSetting = saveSystem.LoadRunTimerSetting();
                        }

                        runTimerToggle.isOn = cacheRunTimerSetting;
                }

                /// <summary>
                /// Only a real change is written and announced. For example, with the cache false
                /// and the toggle ticked, true is cached, saved and OnShowRunTimer is raised. A
                /// second call with the toggle unchanged does nothing, and unticking later raises
                /// OnHideRunTimer.
                /// </summary>
                void SaveRunTimerSetting()
                {
                        //compare if new value is different from the cache value
                        if (cacheRunTimerSetting != runTimerToggle.isOn)
                        {
                                //update new value;
                                cacheRunTimerSetting = runTimerToggle.isOn;
                                //save on the save system
                                saveSystem.SaveRunTimerSetting(cacheRunTimerSetting);
                                //callback
                                if (cacheRunTimerSetting)
                                {
                                        OnShowRunTimer.Raise();
                                }
                                else
                                {
                                        OnHideRunTimer.Raise();
                                }
                        }
                }

                void LoadNoDiceRollingSetting()
                {
                        //check save file
                        if (saveSystem.HasNoDiceRollingSettingSaveKey())
                        {
                                cacheNoDiceRollingSetting = saveSystem.LoadNoDiceRollingSetting();
                        }

                        noDiceRollingToggle.isOn = cacheNoDiceRollingSetting;
                }

                /// <summary>
                /// Follows the same compare-then-save pattern, but a single BoolEvent carries the
                /// new value instead of separate show and hide events.
                /// </summary>
                void SaveNoDiceRollingSetting()
                {
                        //compare if new value is different from the cache value
                        if (cacheNoDiceRollingSetting != noDiceRollingToggle.isOn)
                        {
                                //update new value;
                                cacheNoDiceRollingSetting = noDiceRollingToggle.isOn;
                                //save on the save system
                                saveSystem.SaveNoDiceRollingSetting(cacheNoDiceRollingSetting);
                                //callback
                                OnNoDiceRollingToggle.Raise(cacheNoDiceRollingSetting);
                        }
                }

                /// <summary>
                /// The saved value is a dropdown option index and defaults to 0 when no key exists.
                /// </summary>
                void LoadBattleSpeedSetting()
                {
                        //check save file
                        if (saveSystem.HasBattleSpeedSettingSaveKey())
                        {
                                cacheBattleSpeedIndex = saveSystem.LoadBattleSpeedSetting();
                        }

                        battleSpeedTMPDropdown.value = cacheBattleSpeedIndex;
                }
                /// <summary>
                /// The event carries the new index. For example, moving the dropdown from 0 to 2
                /// saves 2 and raises OnBattleSpeedChanged with 2.
                /// </summary>
                void SaveBattleSpeedSetting()
                {
                        //compare if new value is different from the cache value
                        if (cacheBattleSpeedIndex != battleSpeedTMPDropdown.value)
                        {
                                //update new value;
                                cacheBattleSpeedIndex = battleSpeedTMPDropdown.value;
                                //save on the save system
                                saveSystem.SaveBattleSpeedSetting(cacheBattleSpeedIndex);
                                //callback
                                OnBattleSpeedChanged.Raise(cacheBattleSpeedIndex);
                        }
                }

                void LoadDisableRewardAnimationsSetting()
                {
                        //check save file
                        if (saveSystem.HasDisableRewardAnimationsSettingSaveKey())
                        {
                                cacheDisableRewardAnimationsSetting = saveSystem.LoadDisableRewardAnimationsSetting();
                        }

                        disableRewardAnimationsToggle.isOn = cacheDisableRewardAnimationsSetting;
                }

                void SaveDisableRewardAnimationsSetting()
                {
                        //compare if new value is different from the cache value
                        if (cacheDisableRewardAnimationsSetting != disableRewardAnimationsToggle.isOn)
                        {
                                //update new value;
                                cacheDisableRewardAnimationsSetting = disableRewardAnimationsToggle.isOn;
                                //save on the save system
                                saveSystem.SaveDisableRewardAnimationsSetting(cacheDisableRewardAnimationsSetting);
                                //callback
                                OnDisableRewardAnimationsToggle.Raise(cacheDisableRewardAnimationsSetting);
                        }
                }



                /// <summary>
                /// Each option saves and raises its event on its own, in this order: run timer,
                /// reward animations, battle speed, no dice rolling. Options whose control still
                /// matches its cache are skipped.
                /// </summary>
                public void SaveSettings()
                {
                        //run timer
                        SaveRunTimerSetting();
                        //disable animations
                        SaveDisableRewardAnimationsSetting();


                        SaveBattleSpeedSetting();
                        SaveNoDiceRollingSetting();
                }

                #endregion

                /// <summary>
                /// Discards control edits not yet passed through SaveSettings by restoring the
                /// cached values. It neither saves nor raises the gameplay events.
                /// </summary>
                public void ResetSettings()
                {
                        runTimerToggle.isOn = cacheRunTimerSetting;
                        noDiceRollingToggle.isOn = cacheNoDiceRollingSetting;
                        disableRewardAnimationsToggle.isOn = cacheDisableRewardAnimationsSetting;
                        battleSpeedTMPDropdown.value = cacheBattleSpeedIndex;
                }

                /// <summary>
                /// Activates the canvas's GameObject and enables the Canvas component;
                /// OtherTabPressed undoes both.
                /// </summary>
                public void GameplayTabPressed()
                {
                        gameplayCanvas.gameObject.SetActive(true);
                        gameplayCanvas.enabled = true;
                }
                public void OtherTabPressed()
                {
                        gameplayCanvas.gameObject.SetActive(false);
                        gameplayCanvas.enabled = false;
                }


        }
}
