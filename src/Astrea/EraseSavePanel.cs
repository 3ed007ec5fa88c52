/*
 * Drives the confirm panel for erasing the save. Mouse users click its buttons directly; joystick
 * users move a highlight across the options array and trigger the highlighted Button. Opening and
 * closing fade the panel and set an isInitialized flag through
 * InvokeAlternatives.InvokeAfterFrame. Update and OnEscapePress ignore input until that flag is
 * set. OnEraseSaveFile stops analytics if agreed, resets input, pause and music state, deletes the
 * save file and all PlayerPrefs, then returns to the main menu.
 */
using UnityEngine;
using UnityEngine.UI;
using Unity.Services.Analytics;

namespace Astrea
{
        public class EraseSavePanel : MonoBehaviour
        {
                [Header("Save System")]
                [SerializeField] private SaveSystem saveSystem = default;
                [Header("Handler")]
                [SerializeField] private GameController gameController = default;
                [Header("Components")]
                [SerializeField] private FadeCanvasGroup fadeCanvasGroup = default;
                [SerializeField] private ZoomableInstance[] options = default;
                [SerializeField] private Button eraseButtonNo = default;

                /// <summary>
                /// Index into options of the highlighted button, kept within 0 to options.Length -
                /// 1 by the navigation methods.
                /// </summary>
                private int currentIndex = 0;

                /// <summary>
                /// Set by a deferred callback after the panel opens and cleared by one after it
                /// closes. Input is ignored while it is false.
                /// </summary>
                private bool isInitialized = false;

                /// <summary>
                /// Right and left move the highlight; select clicks the highlighted option. Cancel
                /// and start both clear the highlight and click option 0.
                /// </summary>
                void Update()
                {
                        if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed == false)
                        {
                                return;
                        }

                        if (isInitialized == false)
                        {
                                return;
                        }

                        if (ReferenceSingleton<InputManager>.Instance.GetHorizontalAxisRight())
                        {
                                NextOption();
                        }
                        else if (ReferenceSingleton<InputManager>.Instance.GetHorizontalAxisLeft())
                        {
                                PreviousOption();
                        }
                        else if (ReferenceSingleton<InputManager>.Instance.GetCancelButtonUp())
                        {
                                GoToFirstOption();
                                MouseExit(currentIndex);
                                Select(currentIndex);
                        }
                        else if (ReferenceSingleton<InputManager>.Instance.GetSelectButtonUp())
                        {
                                MouseExit(currentIndex);
                                Select(currentIndex);
                        }
                        else if (ReferenceSingleton<InputManager>.Instance.GetStartButtonUp())
                        {
                                MouseExit(currentIndex);
                                currentIndex = 0;
                                Select(currentIndex);
                        }


                }

                void GoToFirstOption()
                {
                        MouseExit(currentIndex);
                        currentIndex = 0;
                        MouseOver(currentIndex);
                }
                void PreviousOption()
                {
                        MouseExit(currentIndex);

                        currentIndex--;
                        // Clamped rather than wrapped: with three options, left at 0 stays at 0
                        // and right at 2 stays at 2.
                        currentIndex = System.Math.Max(0, currentIndex);

                        MouseOver(currentIndex);
                }
                void NextOption()
                {
                        MouseExit(currentIndex);

                        currentIndex++;
                        currentIndex = System.Math.Min(currentIndex, options.Length - 1);

                        MouseOver(currentIndex);
                }
                /// <summary>
                /// The option's Button onClick is invoked from the deferred callback, as if it had
                /// been clicked.
                /// </summary>
                void Select(int index)
                {
                        InvokeAlternatives.InvokeAfterFrame(this, () =>
                        {
                                options[index].GetComponent<Button>().onClick?.Invoke();

                        });
                }

                void MouseExit(int index)
                {
                        options[index].OnMouseExit();
                }
                void MouseOver(int index)
                {
                        options[index].OnMouseOver();
                }

                public void OnErasePanelEnter()
                {
                        fadeCanvasGroup.Fade(true);

                        InvokeAlternatives.InvokeAfterFrame(this, () =>
                        {
                                isInitialized = true;
                        });

                        // With a joystick, the highlight starts on option 0 when the panel opens.
                        if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
                        {
                                GoToFirstOption();
                        }
                }
                public void OnErasePanelExit()
                {
                        fadeCanvasGroup.Fade(false);

                        InvokeAlternatives.InvokeAfterFrame(this, () =>
                        {
                                isInitialized = false;
                        });
                }

                /// <summary>
                /// Analytics collection stops only when an agreement key exists and loads true. The
                /// analytics manager is told true before the save file and every PlayerPrefs key
                /// are deleted, and false after. The main menu is loaded last.
                /// </summary>
                public void OnEraseSaveFile()
                {
                        if(saveSystem.HasAgreementSaveKey() && saveSystem.LoadAgreement())
                        {
                                AnalyticsService.Instance.StopDataCollection();
                        }

                        ReferenceSingleton<InputManager>.Instance.SetIsJoysickBeingUsed(false);
                        GameInitializer.ResetInitialize();

                        BackgroundMusic.instance.GameResume();
                        ReferenceSingleton<InputManager>.Instance.SetPauseGame(false);

                        ReferenceSingleton<AnalyticsManager>.Instance.EraseSaveButtonPressed(true);

                        saveSystem.DeleteFile();
                        PlayerPrefs.DeleteAll();

                        ReferenceSingleton<AnalyticsManager>.Instance.EraseSaveButtonPressed(false);

                        gameController.GoToMainMenu();
                }


                /// <summary>
                /// Covers the keyboard and mouse path only. It closes the panel, then invokes the
                /// No button's onClick through the deferred helper.
                /// </summary>
                public void OnEscapePress()
                {
                        //if escape was pressed and the erase panel is active
                        //then press no and switch off
                        if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed) return;
                        if (isInitialized == false) return;

                        OnErasePanelExit();
                        InvokeAlternatives.InvokeAfterFrame(this, () => eraseButtonNo.onClick.Invoke());
                }

        }
}
