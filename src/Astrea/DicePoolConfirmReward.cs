using System;
using GalreNia.Events;
using GalreNia.Variables;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Opens the dice pool so the player picks one die; confirming it changes how many of it the
    /// player has (ChangeDiceAmount). The callback given to GetReward runs only after the confirm,
    /// so backing out costs nothing.
    /// </summary>
    public abstract class DicePoolConfirmReward : ConfirmReward
    {
        [Header("Dice Pool")]
        [SerializeField] protected PlayerDiceInventoryData playerAllDice;
        [SerializeField] private MapHandler mapHandler;

        [Header("Dice Pool Canvas")]
        [SerializeField] private GameObject dicePoolCanvasPrefab;
        [SerializeField] private CameraReference dicePreviewCameraReference;
        [SerializeField] private GameObjectReference dicePoolCanvasGameObjectReference;

        [Header("Events")]
        [SerializeField] private PlayerDiceInventoryDataEvent OnShowDiceOnPoolCanvas;
        [SerializeField] private VoidEvent OnHideDiceOnPoolCanvas;
        [SerializeField] private VoidEvent OnUpdateCosts;

        [NonSerialized] private Action onAfterConfirming;

        protected abstract void ChangeDiceAmount(Dice dice);

        public override void GetReward(Action OnAfterConfirmingAction = null)
        {
            // Set on every call, so a callback from an earlier, cancelled pick never fires.
            onAfterConfirming = OnAfterConfirmingAction;

            // The canvas is created once and then reused through the pool.
            if (dicePoolCanvasGameObjectReference.value == null)
            {
                ReferenceSingleton<PoolHandler>.Instance.AddPool(dicePoolCanvasPrefab);
                dicePoolCanvasGameObjectReference.value = ReferenceSingleton<PoolHandler>.Instance.GetObject(dicePoolCanvasPrefab.name);
                dicePoolCanvasGameObjectReference.value.GetComponent<Canvas>().worldCamera = dicePreviewCameraReference.value;
            }
            else
            {
                // The panel takes its confirm canvas from the pool when enabled, and the last
                // confirm gave that canvas back: a canvas still out goes back first.
                if (dicePoolCanvasGameObjectReference.value.activeInHierarchy)
                {
                    ReferenceSingleton<PoolHandler>.Instance.StoreObject(dicePoolCanvasGameObjectReference.value);
                }
                dicePoolCanvasGameObjectReference.value = ReferenceSingleton<PoolHandler>.Instance.GetObject(dicePoolCanvasPrefab.name);
            }

            ReferenceSingleton<GameStateManager>.Instance.SetPlayerRewardStateState();
            OnShowDiceOnPoolCanvas.Raise(playerAllDice);
        }

        /// <summary>
        /// Called with the die the player confirmed on the pool's confirm canvas.
        /// </summary>
        public void OnDiceConfirm(Dice dice)
        {
            ChangeDiceAmount(dice);
            OnHideDiceOnPoolCanvas.Raise();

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
        public void OnCancelDicePick()
        {
            onAfterConfirming = null;
            OnHideDiceOnPoolCanvas.Raise();
        }
    }
}
