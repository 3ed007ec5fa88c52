using System.Collections.Generic;
using GalreNia.Variables;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// The chest's dice choice: shows the rolled dice, adds the confirmed one to the player's dice,
    /// or lets the player skip. The panel destroys itself when it closes, so the next chest builds
    /// a fresh one.
    /// </summary>
    public class DiceRewardPanel : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField] private FadeCanvasGroup fadeCanvasGroup;
        [SerializeField] private DiceRewardInstance[] diceRewardInstances;
        [SerializeField] private SkipRewardButton skipRewardButton;

        [Header("Assets")]
        [SerializeField] private PlayerDiceInventoryData playerAllDice;
        [SerializeField] private GameObjectReference diceRewardPanelReference;

        [Header("Animation")]
        [SerializeField] private float delayToGoToEndOfBattleState = 0.25f;

        private bool closing;

        public DiceRewardInstance[] DiceRewardInstances => diceRewardInstances;

        public void OnDiceRewardsGenerated(List<Dice> diceRewards)
        {
            closing = false;

            // Cards past the number of rolled dice stay hidden.
            for (int i = 0; i < diceRewardInstances.Length; i++)
            {
                bool active = i < diceRewards.Count;
                diceRewardInstances[i].gameObject.SetActive(active);
                if (active)
                {
                    diceRewardInstances[i].Initialize(diceRewards[i]);
                }
            }

            // The reward state holds while the panel is open; closing it re-enters the end of
            // battle state for the next reward.
            ReferenceSingleton<GameStateManager>.Instance.SetPlayerRewardStateState();
            fadeCanvasGroup.Fade(true);
            ReferenceSingleton<InputManager>.Instance.InitializeDiceRewardJoystickInput(this);
        }

        public void OnDiceRewardChosen(Dice dice)
        {
            if (closing)
            {
                return;
            }

            playerAllDice.IncreaseDiceAmount(dice, 1);
            ClosePanel();
        }

        public void OnSkipRewardButtonPressed()
        {
            if (closing)
            {
                return;
            }

            ClosePanel();
        }

        private void ClosePanel()
        {
            closing = true;

            for (int i = 0; i < diceRewardInstances.Length; i++)
            {
                diceRewardInstances[i].StoreDice3DSpawned();
            }

            fadeCanvasGroup.Fade(false, () =>
            {
                diceRewardPanelReference.value = null;
                Destroy(gameObject);

                InvokeAlternatives.Invoke(ReferenceSingleton<GalreNia.CoroutineHandler>.Instance, delayToGoToEndOfBattleState, () =>
                {
                    ReferenceSingleton<GameStateManager>.Instance.SetEndOfBattleStateWithQueueLockFalse();
                });
            });
        }
    }
}
