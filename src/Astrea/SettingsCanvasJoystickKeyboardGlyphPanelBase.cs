/*
 * Shows or hides a panel of input glyphs by fading its canvas group. After startup it fades in
 * only while a joystick is in use. It also fades on input-change notifications and rebuilds the
 * glyphs frame layout, deferred, when asked or when the language changes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
        public class SettingsCanvasJoystickKeyboardGlyphPanelBase : MonoBehaviour
        {
                [Header("Components")]
                [SerializeField] private FadeCanvasGroup fadeCanvasGroup = default;
                [SerializeField] private RectTransform glyphsFrame = default;

                /// <summary>
                /// Waits until InputManager reports a joystick input module, then one more frame,
                /// before choosing the initial fade.
                /// </summary>
                IEnumerator Start()
                {
                        yield return new WaitUntil(() => ReferenceSingleton<InputManager>.Instance.HasInputModuleForJoystick());
                        yield return null;

                        if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
                        {
                                fadeCanvasGroup.Fade(true);
                        }
                        else
                        {
                                fadeCanvasGroup.Fade(false);
                        }
                }
                public void ForceRebuild()
                {
                        InvokeAlternatives.InvokeAfterFrame(this, () =>
                        {
                                LayoutRebuilder.ForceRebuildLayoutImmediate(glyphsFrame);
                        });
                }

                /// <summary>
                /// Fading in is refused unless a joystick is in use; fading out is unconditional.
                /// </summary>
                public void FadeIn()
                {
                        if (!ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed) return;

                        fadeCanvasGroup.Fade(true);
                }
                public void FadeOut()
                {
                        fadeCanvasGroup.Fade(false);
                }

                /// <summary>
                /// True, meaning the mouse is now in use, fades the glyphs out; false fades them
                /// in.
                /// </summary>
                public void OnInputChangedToMouseToggleObjects(bool value)
                {
                        if (value)
                        {
                                fadeCanvasGroup.Fade(false);
                        }
                        else
                        {
                                fadeCanvasGroup.Fade(true);
                        }
                }


                /// <summary>
                /// A language change is handled by rebuilding the glyphs frame layout.
                /// </summary>
                public void OnLanguageChanged()
                {
                        ForceRebuild();
                }


        }
}
