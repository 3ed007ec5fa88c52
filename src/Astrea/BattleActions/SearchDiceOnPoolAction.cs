/*
 * Base class for actions that let the player pick a die from a pool through a search panel. Cast
 * checks that the searched pool or the discard pool holds dice. It then queues a coroutine that
 * waits out the corruption-update frames and queues the actual search. If the searched pool is
 * empty and differs from the discard pool, the discard pile is reshuffled in first. The panel
 * comes from the PoolHandler, this action is stored in a shared reference, and the show event
 * carries the pool. Subclasses react to the pick in DiceChosen and can stop the panel in
 * BeforeShowSearchDicePanelCheck.
 */
namespace Astrea.BattleActions
{
    using GalreNia;
    using GalreNia.Events;
    using UnityEngine;
    using GalreNia.Variables;
    using System.Collections;
    using Astrea.BattleActions;
    using Astrea.GameElements;

    public class SearchDiceOnPoolAction : BattleAction
    {
        [Header("SearchDiceOnPoolAction Specifics")]
        [SerializeField] protected PlayerDiceInventoryData poolToChooseFrom;
        [SerializeField] private PlayerDiceInventoryData discardPool;

        [SerializeField] private PlayerDiceInventoryDataEvent OnShowChooseDiceOnPoolCanvas;
        [SerializeField] protected GalreNia.Events.VoidEvent OnHideSearchDiceOnPoolCanvas;

        [SerializeField] private BattleActionReference searchDiceOnPoolActionReference;
        [SerializeField] private ReshuffleDiscardedDicesHandler reshuffleDiscardedDicesHandler;

        [SerializeField] private GameObject searchPanelPrefab;
        [SerializeField] private GameObjectReference searchPanelReference;
        [SerializeField] private CameraReference dicePreviewCameraReference;

        public override bool CheckConditionToBeCasted(bool playerHand, DiceOwnerEnum diceOwnerEnum)
        {
            // When both fields hold the same pool, only its count matters. Otherwise an empty bag
            // with a non-empty discard still qualifies, since the search path reshuffles it in.
            if (poolToChooseFrom == discardPool)
            {
                return poolToChooseFrom.GetDicesAmount() > 0;
            }

            return poolToChooseFrom.GetDicesAmount() > 0 || discardPool.GetDicesAmount() > 0;
        }

        public override void Cast(GameObject source)
        {
            // Both arguments are fixed here, and the check in this class does not read them.
            if (!CheckConditionToBeCasted(false, DiceOwnerEnum.PLAYER))
            {
                return;
            }
            
            AfterCheckConditionToBeCasted();
        }

        protected virtual void AfterCheckConditionToBeCasted()
        {
            // The action is enqueued, then the queue state is entered so the queue runs it.
            ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(BeforeSearchDiceOnPoolActionCoroutine());
            ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
        }

        private IEnumerator BeforeSearchDiceOnPoolActionCoroutine()
        {
            // This is needed to be sure the action is done after all dices have been discarded.
            for (int i = 0; i < ReferenceSingleton<BattleHandler>.Instance.FramesToWaitToUpdateCorruption + 1; i++)
            {
                yield return new WaitForEndOfFrame();
            }

            // After the wait, the search is enqueued as a second queued action and the queue state
            // is entered again.
            ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(SearchDiceOnPoolActionCoroutine());
            ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
        }

        private IEnumerator SearchDiceOnPoolActionCoroutine()
        {
            // Wait for a frame to more times than the battle handler so it trigger the search action always after the BattleHandler function if called on same frame.
            yield return new WaitForEndOfFrame();

            // The pool is checked again when the coroutine runs, not when Cast ran.
            if (poolToChooseFrom != discardPool && poolToChooseFrom.GetDicesAmount() == 0) 
            {
                yield return ReshuffleDiscardIntoBag();
            }
            else
            {
                // A false check ends the coroutine without showing the panel or changing the game
                // state.
                if (!BeforeShowSearchDicePanelCheck())
                {
                    yield break;
                }

                // Both paths wait 0.4 seconds before the panel; on the reshuffle path that wait
                // comes after the reshuffle finishes.
                yield return new WaitForSeconds(0.4f);

                ShowSearchDicePanel();
            }
        }

        protected virtual bool BeforeShowSearchDicePanelCheck()
        {
            return true;
        }

        private IEnumerator ReshuffleDiscardIntoBag()
        {               
            yield return this.reshuffleDiscardedDicesHandler.ReshuffleDices();

            yield return new WaitForSeconds(0.4f);

            ShowSearchDicePanel();
        }

        private void ShowSearchDicePanel()
        {
            // The state changes before the panel is fetched and the event is raised.
            ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.ChooseDiceOnPoolState);

            // When no pooled panel is found, the prefab is registered as a pool and fetched again.
            // The canvas camera is assigned only in that branch.
            this.searchPanelReference.value = ReferenceSingleton<PoolHandler>.Instance.GetObject(this.searchPanelPrefab.name);
            
            if (searchPanelReference.value == null)
            {
                ReferenceSingleton<PoolHandler>.Instance.AddPool(this.searchPanelPrefab);
                this.searchPanelReference.value = ReferenceSingleton<PoolHandler>.Instance.GetObject(this.searchPanelPrefab.name);
                this.searchPanelReference.value.GetComponent<Canvas>().worldCamera = dicePreviewCameraReference.value;
            }

            // Set before the show event, so handlers of that event can already read this action
            // from the reference.
            searchDiceOnPoolActionReference.SetValue(this);
            this.OnShowChooseDiceOnPoolCanvas.Raise(poolToChooseFrom);
        }

        // DiceChosen occurs after the player chooses a dice from the search panel. 
        public virtual void DiceChosen(Dice dice)
        {
        }
    }
}
