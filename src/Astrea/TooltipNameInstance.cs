/*
 * Shows a name tooltip by fading a canvas group in or out, optionally after a configurable delay.
 * Fade cancels any pending delay and any running fade before it starts a new one, so only the
 * latest request takes effect. Calls made while the component is disabled are ignored.
 */
using System.Collections;
using NaughtyAttributes;
using TMPro;
using UnityEngine;

namespace Astrea
{
    public class TooltipNameInstance : MonoBehaviour
    {
        [Header("Components")] [SerializeField]
        private CanvasGroup canvasGroup;
        [SerializeField] private TextMeshProUGUI nameTooltipText;

        [Header("Animation")] [SerializeField] private float fadeDuration;
        [SerializeField] private AnimationCurve fadeCurve;
        [SerializeField] private GalreNia.Variables.FloatReference tooltipDelayReference;

        [Header("Character")] [SerializeField] private bool character;
        [SerializeField] [ShowIf("character")] private PlayerData playerData;
        
        private Coroutine coroutine;
        private Coroutine delayToShowCoroutine;
        /// <summary>
        /// Tracks OnEnable/OnDisable so Fade never starts coroutines on an inactive component.
        /// </summary>
        private bool isEnabled;
        
        void Awake()
        {
            // For a character tooltip, the text is set on Awake from the current character's
            // localized name; otherwise Initialize sets it.
            if (character)
            {
                Initialize(playerData.CurrentCharacter.LocalizedCharacterName);
            }
        }

        public void Initialize(string name)
        {
            nameTooltipText.SetText(name);
        }

        void OnEnable()
        {
            isEnabled = true;
        }

        void OnDisable()
        {
            isEnabled = false;
        }

        public void Fade(bool value, bool withDelay)
        {
            if (!isEnabled) return;
            
            if (delayToShowCoroutine != null)
            {
                StopCoroutine(delayToShowCoroutine);
            }

            if (coroutine != null)
            {
                StopCoroutine(coroutine);
            }

            if (value)
            {
                if (withDelay)
                {
                    delayToShowCoroutine = StartCoroutine(ShowCavasGroupWithDelay());
                }
                else
                {
                    FadeCanvasGroup(true);
                }
            }
            else
            {
                FadeCanvasGroup(false);
            }
        }
        
        /// <summary>
        /// Waits the shared tooltip delay before fading in; a later Fade call stops it before it
        /// fires.
        /// </summary>
        IEnumerator ShowCavasGroupWithDelay()
        {
            yield return new WaitForSeconds(tooltipDelayReference.Value);
            
            FadeCanvasGroup(true);

        }

        void FadeCanvasGroup(bool value)
        {
            // Target alpha is 1 to show and 0 to hide; the handle is kept so the next Fade can
            // stop it.
            coroutine = StartCoroutine(canvasGroup.FadeCanvasGroupCoroutine(fadeDuration, value ? 1 : 0, fadeCurve, false));
        }
        
    }
}
