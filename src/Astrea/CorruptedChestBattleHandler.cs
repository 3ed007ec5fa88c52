using GalreNia.Events;
using Spine.Unity;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Drives the corrupted chest event: shows the closed chest and the open-or-leave choice;
    /// opening it starts the battle against the chest's corrupted animals, and winning that
    /// battle opens the chest and hands out its reward.
    /// </summary>
    public class CorruptedChestBattleHandler : MonoBehaviour
    {
        [Header("Chest")]
        [SerializeField] private GameObject chestRewardPropPrefab;
        [SerializeField] private SkeletonDataAsset chestSkeletonDataAsset;

        [Header("Enemies")]
        [SerializeField] private BattleCorruptedAnimals corruptedChestBattleCorruptedAnimals;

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

        private void Start()
        {
            for (int i = 0; i < eventButtons.Length; i++)
            {
                eventButtons[i].gameObject.SetActive(false);
            }

            // The chest stays closed and frozen until the battle is won; left closed, it is
            // stored when the map shows.
            chestRewardProp = ReferenceSingleton<PoolHandler>.Instance.GetObject(chestRewardPropPrefab.name).GetComponent<ChestRewardProp>();
            chestRewardProp.InitializeChest(chestSkeletonDataAsset, false, true);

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
        /// The chest's corrupted animals attack: the battle starts with them instead of the node's
        /// package.
        /// </summary>
        public void OpenChestButtonPressed()
        {
            EventButtonPressed();

            OnPlayBattleBGM.Raise();
            ReferenceSingleton<BattleHandler>.Instance.SetForcedCurrentBattleCorruptedAnimals(corruptedChestBattleCorruptedAnimals);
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
        /// Raised by the event's fake reward, which the end of the battle hands out first: the
        /// chest opens (and goes back to the pool), then its reward is handed out.
        /// </summary>
        public void OnCorruptedChestPurified()
        {
            chestRewardProp.SetAfterAnimationAction(() =>
            {
                ReferenceSingleton<GameStateManager>.Instance.EndOfBattleState.EventBattleVictory = true;
                // SetClearingReward resets the reward's counter.
                mapHandler.SetClearingReward(corruptedChestVictoryClearingReward, true);
            });
            chestRewardProp.StartChestRewardCoroutine(false);
        }

        public void OnEnteredMap()
        {
            Destroy(gameObject);
        }
    }
}
