using GalreNia.Events;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    /// <summary>
    /// The skip button of a reward panel: pressing it tells every listener that the reward is
    /// skipped.
    /// </summary>
    public class SkipRewardButton : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField] private Button button;

        [Header("Events")]
        [SerializeField] private VoidEvent OnSkipRewardButtonPressed;

        public Button Button => button;

        public void SkipRewardButtonPressed()
        {
            OnSkipRewardButtonPressed.Raise();
        }
    }
}
