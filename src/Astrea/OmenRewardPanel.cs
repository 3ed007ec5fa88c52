using System.Collections.Generic;
using GalreNia.Variables;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// The star blessing choice: shows the rolled blessings, closes once one is chosen or the
    /// reward is skipped, and then hands the game back to the end of battle state. The panel
    /// destroys itself when it closes, so the next reward rolls afresh.
    /// </summary>
    public class OmenRewardPanel : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField] private FadeCanvasGroup fadeCanvasGroup;
        [SerializeField] private OmenRewardInstance[] omenRewardInstances;
        [SerializeField] private GameObject skipButton;

        [Header("References")]
        [SerializeField] private GameObjectReference omenRewardPanelReference;
        [SerializeField] private PlayerCurrentOmens playerCurrentOmens;

        [Header("Animation")]
        [SerializeField] private float delayToGoToEndOfBattleState = 0.25f;

        private bool closing;

        public OmenRewardInstance[] OmenRewardInstances => omenRewardInstances;

        public void OnOmenRewardsGenerated(List<OmenData> omenDatas)
        {
            closing = false;

            for (int i = 0; i < omenRewardInstances.Length; i++)
            {
                bool active = i < omenDatas.Count;
                omenRewardInstances[i].gameObject.SetActive(active);
                if (active)
                {
                    omenRewardInstances[i].Initialize(omenDatas[i]);
                }
            }

            if (skipButton)
            {
                skipButton.SetActive(true);
            }

            // The reward state holds while the panel is open; closing it re-enters the end of
            // battle state for the next reward.
            ReferenceSingleton<GameStateManager>.Instance.SetPlayerRewardStateState();
            fadeCanvasGroup.Fade(true);
            ReferenceSingleton<InputManager>.Instance.InitializeBlessingRewardJoystickInput(this);
        }

        /// <summary>
        /// Raised after the blessings for a reward that cannot be skipped.
        /// </summary>
        public void OnNonSkippableOmen()
        {
            if (skipButton)
            {
                skipButton.SetActive(false);
            }
        }

        public void OnOmenRewardChosen(OmenData omenData)
        {
            // The blessings panel adds the chosen blessing after its gain effect; the end of battle
            // state, which saves the run on the way to the map, waits until it is there.
            ClosePanel(() => playerCurrentOmens.RuntimeOmens.Exists(runtimeOmen => runtimeOmen.OmenData == omenData));
        }

        public void OnSkipRewardButtonPressed()
        {
            ClosePanel(() => true);
        }

        private void ClosePanel(System.Func<bool> rewardGiven)
        {
            if (closing)
            {
                return;
            }
            closing = true;

            fadeCanvasGroup.Fade(false, () =>
            {
                omenRewardPanelReference.value = null;
                Destroy(gameObject);

                CoroutineUtility.WaitUntil(ReferenceSingleton<GalreNia.CoroutineHandler>.Instance, rewardGiven, delayToGoToEndOfBattleState, () =>
                {
                    ReferenceSingleton<GameStateManager>.Instance.SetEndOfBattleStateWithQueueLockFalse();
                });
            });
        }
    }
}
