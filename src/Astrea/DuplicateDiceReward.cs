using System;
using GalreNia.Events;
using GalreNia.Variables;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Opens the dice pool so the player picks one die; confirming it adds one more copy of it to the player's dice.
    /// The callback given to GetReward runs only after the confirm, so backing out costs nothing.
    /// </summary>
    [CreateAssetMenu(fileName = "DuplicateDiceReward", menuName = "Data/Rewards/DuplicateDiceReward", order = 0)]
    public class DuplicateDiceReward : ConfirmReward
    {
        [Header("Dice Pool")]
        [SerializeField] private PlayerDiceInventoryData playerAllDice;
        [SerializeField] private MapHandler mapHandler;

        [Header("Dice Pool Canvas")]
        [SerializeField] private GameObject duplicateDicePoolCanvasPrefab;
        [SerializeField] private CameraReference dicePreviewCameraReference;
        [SerializeField] private GameObjectReference duplicateDicePoolCanvasGameObjectReference;

        [Header("Events")]
        [SerializeField] private PlayerDiceInventoryDataEvent OnShowDuplicateDiceOnPoolCanvas;
        [SerializeField] private VoidEvent OnHideDuplicateDiceOnPoolCanvas;
        [SerializeField] private VoidEvent OnUpdateCosts;

        [NonSerialized] private Action onAfterConfirming;

        public override void GetReward(Action OnAfterConfirmingAction = null)
        {
            // Set on every call, so a callback from an earlier, cancelled pick never fires.
            onAfterConfirming = OnAfterConfirmingAction;

            // The canvas is created once and then reused through the pool.
            if (duplicateDicePoolCanvasGameObjectReference.value == null)
            {
                ReferenceSingleton<PoolHandler>.Instance.AddPool(duplicateDicePoolCanvasPrefab);
                duplicateDicePoolCanvasGameObjectReference.value = ReferenceSingleton<PoolHandler>.Instance.GetObject(duplicateDicePoolCanvasPrefab.name);
                duplicateDicePoolCanvasGameObjectReference.value.GetComponent<Canvas>().worldCamera = dicePreviewCameraReference.value;
            }
            else if (!duplicateDicePoolCanvasGameObjectReference.value.activeInHierarchy)
            {
                duplicateDicePoolCanvasGameObjectReference.value = ReferenceSingleton<PoolHandler>.Instance.GetObject(duplicateDicePoolCanvasPrefab.name);
            }

            ReferenceSingleton<GameStateManager>.Instance.SetPlayerRewardStateState();
            OnShowDuplicateDiceOnPoolCanvas.Raise(playerAllDice);
        }

        /// <summary>
        /// Called with the die the player confirmed on the pool's confirm canvas.
        /// </summary>
        public void OnDiceConfirm(Dice dice)
        {
            playerAllDice.IncreaseDiceAmount(dice, 1);
            OnHideDuplicateDiceOnPoolCanvas.Raise();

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
        public void OnCancelDuplicateDice()
        {
            onAfterConfirming = null;
            OnHideDuplicateDiceOnPoolCanvas.Raise();
        }
    }
}
