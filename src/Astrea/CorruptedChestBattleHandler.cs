using GalreNia.Events;
using Spine.Unity;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Drives the corrupted chest event: shows the closed chest and the open-or-leave choice;
    /// opening it starts the battle against the chest, and winning that battle hands out the
    /// chest's reward.
    /// </summary>
    public class CorruptedChestBattleHandler : MonoBehaviour
    {
        [Header("Chest")]
        [SerializeField] private GameObject chestRewardPropPrefab;
        [SerializeField] private SkeletonDataAsset chestSkeletonDataAsset;

        [Header("Choice")]
        [SerializeField] private EventButton[] eventButtons;
        [SerializeField] private float delayToShowEventButtons = 1f;
        [SerializeField] private float delayToGoToMapLeaveButton = 0.35f;

        [Header("Reward")]
        [SerializeField] private ClearingReward corruptedChestVictoryClearingReward;
        [SerializeField] private MapHandler mapHandler;

        [Header("Events")]
        [SerializeField] private VoidEvent OnPlayBattleBGM;

        private ChestRewardProp chestRewardProp;
        private bool battleStarted;

        public EventButton[] EventButtons => eventButtons;

        private void Start()
        {
            for (int i = 0; i < eventButtons.Length; i++)
            {
                eventButtons[i].gameObject.SetActive(false);
            }

            // The chest stays closed and frozen until the player chooses.
            if (chestRewardPropPrefab)
            {
                chestRewardProp = ReferenceSingleton<PoolHandler>.Instance.GetObject(chestRewardPropPrefab.name).GetComponent<ChestRewardProp>();
                chestRewardProp.InitializeChest(chestSkeletonDataAsset, false, true);
            }

            InvokeAlternatives.Invoke(this, delayToShowEventButtons, () =>
            {
                for (int i = 0; i < eventButtons.Length; i++)
                {
                    eventButtons[i].gameObject.SetActive(true);
                    eventButtons[i].ToggleButton(true);
                }

                ReferenceSingleton<InputManager>.Instance.InitializeCorruptedChestBattleHandlerJoystickInput(this);
            });
        }

        private void EventButtonPressed()
        {
            for (int i = 0; i < eventButtons.Length; i++)
            {
                eventButtons[i].ToggleButton(false);
                eventButtons[i].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// The chest was a corrupted animal: its battle starts.
        /// </summary>
        public void OpenChestButtonPressed()
        {
            EventButtonPressed();
            battleStarted = true;

            if (chestRewardProp)
            {
                ReferenceSingleton<PoolHandler>.Instance.StoreObject(chestRewardProp.gameObject);
                chestRewardProp = null;
            }

            OnPlayBattleBGM.Raise();
            ReferenceSingleton<BattleHandler>.Instance.InitializeBattle(false, true, false);
        }

        /// <summary>
        /// Leaving gives no reward and goes straight back to the map.
        /// </summary>
        public void LeaveButtonPressed()
        {
            EventButtonPressed();

            ReferenceSingleton<GameStateManager>.Instance.EndOfBattleState.GoToMapCoroutineWithoutDelays = true;
            InvokeAlternatives.Invoke(ReferenceSingleton<GalreNia.CoroutineHandler>.Instance, delayToGoToMapLeaveButton, () =>
            {
                mapHandler.SetClearingReward(null, true);
            });
        }

        /// <summary>
        /// Raised when every enemy of the battle is purified.
        /// </summary>
        public void OnCorruptedChestPurified()
        {
            if (!battleStarted)
            {
                return;
            }
            battleStarted = false;

            ReferenceSingleton<GameStateManager>.Instance.EndOfBattleState.EventBattleVictory = true;

            corruptedChestVictoryClearingReward.ResetRewardsCounter();
            mapHandler.SetClearingReward(corruptedChestVictoryClearingReward, true);
        }

        public void OnEnteredMap()
        {
            if (chestRewardProp)
            {
                ReferenceSingleton<PoolHandler>.Instance.StoreObject(chestRewardProp.gameObject);
            }

            Destroy(gameObject);
        }
    }
}
