/*
 * Drives the forge dice pool panel. OnForgeDiceReward switches to the reward state, shows the
 * reward face as the title, copies the player's whole dice inventory into a temporary inventory
 * and raises it, so the pool shows every owned dice. When a forge is confirmed, the two-item list
 * is applied to the real inventory: one of dice[0] is removed and one of dice[1] is added. The
 * achievement and the forge counter then update, and after delayToHideDicePanel the pool hides and
 * the game state moves on as it does on skip. Joystick confirm goes through the preview and then
 * the face clicks, and non-forgeable faces are refused.
 */
using System.Collections.Generic;
using FMODUnity;
using GalreNia;
using GalreNia.Events;
using GalreNia.Variables;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    public class ForgeDicePanel : DestroyDuplicateForgeDicePoolPanel
    {
        [Header("Forge Animation")]
        [SerializeField]
        private FloatReference delayToHideDicePanel;

        [Header("Dice Inventories")]
        [SerializeField]
        private PlayerDiceInventoryData playerAllDice;
        
        [SerializeField]
        private PlayerDiceInventoryData playerAllDiceTemporary;

        [SerializeField]
        private VoidEvent OnHideForgeDiceOnPoolCanvas;
        
        [SerializeField]
        private PlayerDiceInventoryDataEvent OnShowForgeDiceOnPoolCanvas;

        [Header("Forge Reward")]
        [SerializeField]
        private ForgeDiceRewardReference forgeDiceRewardReference;
        
        [SerializeField]
        private MapHandler mapHandler;

        [Header("Achievement")]
        [SerializeField]
        private AchievementData dicesmithingTimeAchievementData;

        [Header("Dice Face Instance 2D")]
        [SerializeField]
        private DiceFaceInstance2D diceFaceInstance2DTitle;

        [Header("Player Data")]
        [SerializeField]
        private PlayerData playerData;

        [Header("Events")]
        [SerializeField]
        private VoidEvent OnUpdateCosts;
        
        /// <summary>
        /// This is a one-shot callback supplied with the reward. It is cleared on skip, on back and
        /// after confirm, so it runs at most once per opening.
        /// </summary>
        [ShowNonSerializedField] private System.Action OnAfterConfirming;

        public void SetOnAfterConfirmingAction(System.Action OnActionAfterConfirmingAction = null)
        {
            OnAfterConfirming = OnActionAfterConfirmingAction;
        }
        

        protected override System.Action<DicePreview> GetJoystickConfirmButtonAction()
        {
            // Joystick confirm on a dice preview moves input to that preview and hands it the
            // face-level action below.
            return (DicePreview dicePreview) =>
            {
                ReferenceSingleton<InputManager>.Instance.SetDicePreviewOnTrueAllDicePanelJoystickInput(); 
                ReferenceSingleton<InputManager>.Instance.InitializeDicePreviewJoystickInput(false, dicePreview.GetComponent<DicePreview>(), false, GetJoystickConfirmButtonDicePreviewAction()); 
            };
        }

        protected override System.Func<DiceFaceInstance2D, bool> GetJoystickConfirmButtonDicePreviewAction()
        {
            return (DiceFaceInstance2D diceFaceInstance2D) =>
            {
                // A non-forgeable face returns false, which leaves joystick updates enabled.
                // Otherwise the face's button click runs the same path as a mouse click, and panel
                // input updates stop.
                if ((diceFaceInstance2D as DiceFaceInstance2DForge).DiceFaceInstanceIsNonForgeableFace())
                {
                    return false;
                }
                
                diceFaceInstance2D.GetComponent<Button>().onClick.Invoke();
                ReferenceSingleton<InputManager>.Instance.DisableAllDicePanelJoystickInputUpdate(); 
                return true;
            };
        }

        protected override string GetDicePoolNameTitle(PlayerDiceInventoryData playerDiceInventoryData)
        {
            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("ForgeDicePoolTitle");
        }

        /// <summary>
        /// Skipping hides the pool. After an event the map transition skips its delays, and outside
        /// a shop the end-of-battle state is entered, which is the same step the delayed part of
        /// OnDiceFaceToForgeConfirm takes.
        /// </summary>
        private void SkipPanel()
        {
            OnAfterConfirming = null;
            OnHideForgeDiceOnPoolCanvas.Raise();
            if (mapHandler.IsEventSetup)
            {
                GameStateManager.Instance.EndOfBattleState.GoToMapCoroutineWithoutDelays = true;
            }

            if (!mapHandler.IsShopSetup)
            {
                GameStateManager.Instance.SetEndOfBattleStateWithQueueLockFalse();
            }
        }

        /// <summary>
        /// Back hides the pool without changing the game state.
        /// </summary>
        private void BackPanel()
        {
            OnAfterConfirming = null;
            OnHideForgeDiceOnPoolCanvas.Raise();
        }

        public void OnForgeDiceReward()
        {
            GameStateManager.Instance.SetPlayerRewardStateState();
            diceFaceInstance2DTitle.Initialize(null, forgeDiceRewardReference.Value.DiceFace, CompendiumItemState.Discovered);
            // The temporary inventory is cleared first so a new opening does not add amounts on
            // top of the previous copy.
            playerAllDiceTemporary.ClearAllDices();
            for (var i = 0; i < playerAllDice.InventoryItems.Count; i++)
            {
                var item = playerAllDice.InventoryItems[i];
                playerAllDiceTemporary.IncreaseDiceAmount(item.dice, item.amount);
            }
            OnShowForgeDiceOnPoolCanvas.Raise(playerAllDiceTemporary);
        }

        /// <summary>
        /// This expects the two-item list from DiceFaceInstance2DForge, where index 0 is the dice
        /// being replaced and index 1 is its forged copy.
        /// </summary>
        public void OnDiceFaceToForgeConfirm(List<Dice> dice)
        {
            dicesmithingTimeAchievementData.Unlock();
            Dice decreaseDice = dice[0];
            Dice increaseDice = dice[1];
            playerAllDice.DecreaseDiceAmount(decreaseDice, 1);
            playerAllDice.IncreaseDiceAmount(increaseDice, 1);
            // Only the hide and the state change wait delayToHideDicePanel seconds on the shared
            // CoroutineHandler. The rest of this method runs immediately.
            InvokeAlternatives.Invoke(CoroutineHandler.Instance, delayToHideDicePanel.Value, 
                () =>
                {
                    OnHideForgeDiceOnPoolCanvas.Raise();
                    if (mapHandler.IsEventSetup)
                    {
                        GameStateManager.Instance.EndOfBattleState.GoToMapCoroutineWithoutDelays = true;
                    }

                    if (!mapHandler.IsShopSetup)
                    {
                        GameStateManager.Instance.SetEndOfBattleStateWithQueueLockFalse();
                    }
                });
            // The back button is blocked once the real inventory has changed.
            canUseBackButton = false;
            ++playerData.DiceFacesForgedAmount;

            // The callback runs right away, before the delayed hide, and is then dropped.
            OnAfterConfirming?.Invoke();
            OnAfterConfirming = null;

            OnUpdateCosts.Raise();
        }

        protected override System.Action AfterFadeAction()
        {
            return () =>
            {
                // This pools the parent object, which is the whole pool canvas, not only this
                // panel.
                PoolHandler.Instance.StoreObject(transform.parent.gameObject);
            };
        }

        public void OnBackForgeDicePanelButtonPressed()
        {
            if (!canUseBackButton)
            {
                return;
            }
            BackPanel();
        }

        public void OnSkipForgeDicePanelButtonPressed()
        {
            SkipPanel();
        }

        /// <summary>
        /// Another panel is marked as open while the confirmation for a chosen face is pending.
        /// </summary>
        public void OnDiceFaceToForgeChosen(List<Dice> dice)
        {
            isAnyOtherPanelOpened = true;
        }
        

        public void OnCancelForge()
        {
            // The flag is cleared one frame later, so during the frame of the cancel this panel
            // still treats another panel as open.
            InvokeAlternatives.InvokeAfterFrame(CoroutineHandler.Instance, () =>
            {
                isAnyOtherPanelOpened = false;
            });
        }
    }
}
