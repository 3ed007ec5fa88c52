/*
 * Builds one hidden line per runtime score entry of PlayerScoreXPData and shows the run total. It
 * then reveals the lines one by one before calling back. Initialize must run before
 * StartScoreXPListAnimation, which only shows lines already built.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// The run's score: one line per kind of feat with its count and XP, and the total. The lines
    /// appear one after another.
    /// </summary>
    public class ScoreXPPanel : MonoBehaviour
    {
        [Header("Assets")]
        [SerializeField] private PlayerScoreXPData playerScoreXPData;

        [Header("Components")]
        [SerializeField] private Transform scoreXPItemsParent;
        [SerializeField] private GameObject scoreXPItemPrefab;
        [SerializeField] private TextMeshProUGUI runScoreXPText;

        [Header("Animation")]
        [SerializeField] private float delayBetweenScoreXPItems = 0.3f;

        private readonly List<GameObject> scoreXPItems = new List<GameObject>();

        /// <summary>
        /// Builds the lines hidden and shows the total.
        /// </summary>
        public void Initialize(int runScoreXP)
        {
            // Lines from an earlier Initialize are destroyed so repeated calls do not stack them.
            for (int i = 0; i < scoreXPItems.Count; i++)
            {
                Destroy(scoreXPItems[i]);
            }
            scoreXPItems.Clear();

            for (int i = 0; i < playerScoreXPData.ScoreXPItemDatasRuntime.Count; i++)
            {
                ScoreXPItemDataRuntime scoreXPItemDataRuntime = playerScoreXPData.ScoreXPItemDatasRuntime[i];

                GameObject scoreXPItem = Instantiate(scoreXPItemPrefab, scoreXPItemsParent);
                // Inactive children are included. The first text gets the name and count, and the
                // second the XP. A prefab with fewer texts skips the missing ones.
                TextMeshProUGUI[] texts = scoreXPItem.GetComponentsInChildren<TextMeshProUGUI>(true);
                if (texts.Length > 0)
                {
                    texts[0].SetText(scoreXPItemDataRuntime.scoreXPItemData.GetLocalizedName() + " x" + scoreXPItemDataRuntime.scoreXPItemAmount);
                }
                if (texts.Length > 1)
                {
                    texts[1].SetText(scoreXPItemDataRuntime.GetScoreXP().ToString());
                }

                scoreXPItem.SetActive(false);
                scoreXPItems.Add(scoreXPItem);
            }

            runScoreXPText.SetText(runScoreXP.ToString());
        }

        public void StartScoreXPListAnimation(Action onEnd)
        {
            StartCoroutine(ScoreXPListAnimation(onEnd));
        }

        private IEnumerator ScoreXPListAnimation(Action onEnd)
        {
            bool disableRewardsAnimation = ReferenceSingleton<GameplayHandler>.Instance.DisableRewardsAnimation;

            for (int i = 0; i < scoreXPItems.Count; i++)
            {
                scoreXPItems[i].SetActive(true);

                // With rewards animation disabled there is no yield. All lines appear, and onEnd
                // runs before StartScoreXPListAnimation returns.
                if (!disableRewardsAnimation)
                {
                    // This wait uses scaled time. Example: four lines at 0.3 s call onEnd after
                    // 1.2 s, because a wait also follows the last line.
                    yield return new WaitForSeconds(delayBetweenScoreXPItems);
                }
            }

            onEnd?.Invoke();
        }
    }
}
