/*
 * Shows the current chapter label from the map handler and animates it in and out. The label text
 * is built from localized strings, and the in and out animations each start after a realtime
 * delay.
 */
using DG.Tweening;
using GalreNia.Events;
using TMPro;
using UnityEngine;

namespace Astrea
{
    public class CurrentArea : MonoBehaviour
    {
        [Header("Map Handler")]
        [SerializeField] private MapHandler mapHandler = null;

        [Header("Components")]
        [SerializeField] private TextMeshProUGUI currentChapterText = null;
        [SerializeField] private FadeCanvasGroup currentChapterFadeCanvasGroup = null;
        [SerializeField] private DOTweenAnimation doTweenAnimation = null;
        [SerializeField] private DOTweenAnimation doTweenAnimationBackwards = null;

        [Header("Chapter Animation")]
        [SerializeField] private float chapterAnimationDelay = 0.5f;
        [SerializeField] private float chapterBackAnimationDelay = 1.5f;

        #region Events

        /// <summary>
        /// The text comes from mapHandler, not from the passed value. Example: CurrentAreaIndex 0
        /// formats the "Chapter" string with 1, and Astrea's Heart uses "FinalChapter". Nothing
        /// changes if localization is not loaded.
        /// </summary>
        public void OnAreaTextChange(string value)
        {
            if (LocalizationManager.Instance.LocalizationTableLoaded)
            {
                string areaText = "";

                if (!mapHandler.IsOnAstreasHeart)
                {
                    int index = mapHandler.CurrentAreaIndex + 1;
                    areaText = string.Format(LocalizationManager.Instance.GetLocalizedString("Chapter"), index);
                }
                else
                {
                    areaText = LocalizationManager.Instance.GetLocalizedString("FinalChapter");
                }

                currentChapterText.SetText(areaText);
            }
        }

        public void OnStartChapterAnimation()
        {
            // The delay uses realtime, and rewinding before playing restarts the tween from its
            // start each time.
            InvokeAlternatives.InvokeRealtime(this, chapterAnimationDelay, () =>
            {
                currentChapterFadeCanvasGroup.Fade(true);
                doTweenAnimation.DORewind();
                doTweenAnimation.DOPlayForward();
            });
        }

        public void OnMapScrollTopBottomAnimationEnded()
        {
            // Waits chapterBackAnimationDelay realtime seconds after the map scroll ends, then
            // fades out and replays the backwards tween from its start.
            InvokeAlternatives.InvokeRealtime(this, chapterBackAnimationDelay, () =>
            {
                currentChapterFadeCanvasGroup.Fade(false);
                doTweenAnimationBackwards.DORewind();
                doTweenAnimationBackwards.DOPlayForward();
            });
        }

        #endregion
    }
}
