using System;
using GalreNia.Events;
using GalreNia.Variables;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Opens the dice pool so the player picks one die; confirming it removes one copy of it from the player's dice.
    /// The callback given to GetReward runs only after the confirm, so backing out costs nothing.
    /// </summary>
    [CreateAssetMenu(fileName = "DestroyDiceReward", menuName = "Data/Rewards/DestroyDiceReward", order = 0)]
    public class DestroyDiceReward : ConfirmReward
    {
        [Header("Dice Pool")]
        [SerializeField] private PlayerDiceInventoryData playerAllDice;
        [SerializeField] private MapHandler mapHandler;

        [Header("Dice Pool Canvas")]
        [SerializeField] private GameObject destroyDicePoolCanvasPrefab;
        [SerializeField] private CameraReference dicePreviewCameraReference;
        [SerializeField] private GameObjectReference destroyDicePoolCanvasGameObjectReference;

        [Header("Events")]
        [SerializeField] private PlayerDiceInventoryDataEvent OnShowDestroyDiceOnPoolCanvas;
        [SerializeField] private VoidEvent OnHideDestroyDiceOnPoolCanvas;
        [SerializeField] private VoidEvent OnUpdateCosts;

        [NonSerialized] private Action onAfterConfirming;

        public override void GetReward(Action OnAfterConfirmingAction = null)
        {
            // Set on every call, so a callback from an earlier, cancelled pick never fires.
            onAfterConfirming = OnAfterConfirmingAction;

            // The canvas is created once and then reused through the pool.
            if (destroyDicePoolCanvasGameObjectReference.value == null)
            {
                ReferenceSingleton<PoolHandler>.Instance.AddPool(destroyDicePoolCanvasPrefab);
                destroyDicePoolCanvasGameObjectReference.value = ReferenceSingleton<PoolHandler>.Instance.GetObject(destroyDicePoolCanvasPrefab.name);
                destroyDicePoolCanvasGameObjectReference.value.GetComponent<Canvas>().worldCamera = dicePreviewCameraReference.value;
            }
            else if (!destroyDicePoolCanvasGameObjectReference.value.activeInHierarchy)
            {
                destroyDicePoolCanvasGameObjectReference.value = ReferenceSingleton<PoolHandler>.Instance.GetObject(destroyDicePoolCanvasPrefab.name);
            }

            ReferenceSingleton<GameStateManager>.Instance.SetPlayerRewardStateState();
            OnShowDestroyDiceOnPoolCanvas.Raise(playerAllDice);
        }

        /// <summary>
        /// Called with the die the player confirmed on the pool's confirm canvas.
        /// </summary>
        public void OnDiceConfirm(Dice dice)
        {
            playerAllDice.DecreaseDiceAmount(dice, 1);
            OnHideDestroyDiceOnPoolCanvas.Raise();

            // Outside a shop the reward queue goes on; in a shop the player stays in it.
            if (!mapHandler.IsShopSetup)
            {
                if (mapHandler.IsEventSetup)
                {
                    ReferenceSingleton<GameStateManager>.Instance.EndOfBattleState.GoToMapCoroutineWithoutDelays = true;
                }
                ReferenceSingleton<GameStateManager>.Instance.SetEndOfBattleStateWithQueueLockFalse();
            }

            onAfterConfirming?.Invoke();
            onAfterConfirming = null;

            OnUpdateCosts.Raise();
        }

        /// <summary>
        /// Leaving the pool without a pick drops the callback, so nothing is charged.
        /// </summary>
        public void OnCancelDestroyDice()
        {
            onAfterConfirming = null;
            OnHideDestroyDiceOnPoolCanvas.Raise();
        }
    }
}
