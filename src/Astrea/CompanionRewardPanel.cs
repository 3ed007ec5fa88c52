using System.Collections.Generic;
using GalreNia.Variables;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// The sentinel choice after a battle: shows the rolled sentinels, closes once one is chosen or
    /// the reward is skipped, and then hands the game back to the end of battle state. The panel
    /// destroys itself when it closes, so the next reward rolls afresh.
    /// </summary>
    public class CompanionRewardPanel : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField] private FadeCanvasGroup fadeCanvasGroup;
        [SerializeField] private CompanionRewardInstance[] companionRewardInstances;
        [SerializeField] private SkipRewardButton skipRewardButton;

        [Header("References")]
        [SerializeField] private GameObjectReference companionRewardPanelReference;

        [Header("Animation")]
        [SerializeField] private float delayToGoToEndOfBattleState = 0.25f;

        private bool closing;

        public void OnRuntimeCompanionRewardsGenerated(List<RuntimeCompanion> runtimeCompanions)
        {
            closing = false;

            for (int i = 0; i < companionRewardInstances.Length; i++)
            {
                companionRewardInstances[i].StoreDice3DSpawned();

                bool active = i < runtimeCompanions.Count;
                companionRewardInstances[i].gameObject.SetActive(active);
                if (active)
                {
                    companionRewardInstances[i].InitializeCompanionReward(runtimeCompanions[i], false, false, CompendiumItemState.Discovered, CompanionPreviewType.PREVIEW);
                }
            }

            // The reward state holds while the panel is open; closing it re-enters the end of
            // battle state for the next reward.
            ReferenceSingleton<GameStateManager>.Instance.SetPlayerRewardStateState();
            fadeCanvasGroup.Fade(true);
            ReferenceSingleton<InputManager>.Instance.InitializeCompanionRewardJoystickInput(this);
        }

        public void OnCompanionRewardChosen(RuntimeCompanion runtimeCompanion)
        {
            ClosePanel();
        }

        public void OnSkipRewardButtonPressed()
        {
            ClosePanel();
        }

        private void ClosePanel()
        {
            if (closing)
            {
                return;
            }
            closing = true;

            for (int i = 0; i < companionRewardInstances.Length; i++)
            {
                companionRewardInstances[i].StoreDice3DSpawned();
            }

            fadeCanvasGroup.Fade(false, () =>
            {
                companionRewardPanelReference.value = null;
                Destroy(gameObject);

                InvokeAlternatives.Invoke(ReferenceSingleton<GalreNia.CoroutineHandler>.Instance, delayToGoToEndOfBattleState, () =>
                {
                    ReferenceSingleton<GameStateManager>.Instance.SetEndOfBattleStateWithQueueLockFalse();
                });
            });
        }
    }
}
