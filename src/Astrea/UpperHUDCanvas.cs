/*
 * Fades the current-area group in when going to the map and out at the end of a battle, and fades
 * the whole upper HUD on request.
 */
using GalreNia.Events;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    public class UpperHUDCanvas : MonoBehaviour
    {
        [Header("Duration")]
        [SerializeField] private float fadeDuration = 0f;

        [Header("Component")]
        [SerializeField] private CanvasGroup currentAreaCanvasGroup = null;
        [SerializeField] private FadeCanvasGroup fadeCanvasGroup = null;

        /// <summary>
        /// Kept so a new fade can stop the running one first, which leaves only one coroutine
        /// driving the alpha.
        /// </summary>
        private Coroutine fadeCurrentAreaCanvasGroupCoroutine = null;

        #region Events - Map Handler

        public void OnGoToMap()
        {
            if (fadeCurrentAreaCanvasGroupCoroutine != null)
            {
                StopCoroutine(fadeCurrentAreaCanvasGroupCoroutine);
            }

            // Fades toward alpha 1 over fadeDuration; OnStartEndOfBattleState does the same toward
            // 0.
            fadeCurrentAreaCanvasGroupCoroutine = StartCoroutine(currentAreaCanvasGroup.FadeCanvasGroupCoroutine(fadeDuration, 1f));
        }

        #endregion

        #region Events

        public void OnStartEndOfBattleState()
        {
            if (fadeCurrentAreaCanvasGroupCoroutine != null)
            {
                StopCoroutine(fadeCurrentAreaCanvasGroupCoroutine);
            }

            fadeCurrentAreaCanvasGroupCoroutine = StartCoroutine(currentAreaCanvasGroup.FadeCanvasGroupCoroutine(fadeDuration, 0f));
        }

        /// <summary>
        /// This fade is separate from the current-area group's coroutine.
        /// </summary>
        public void OnToggleUpperHUDFade(bool value)
        {
            fadeCanvasGroup.Fade(value);
        }

        #endregion
    }
}
