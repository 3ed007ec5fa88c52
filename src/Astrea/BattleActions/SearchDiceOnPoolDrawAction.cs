/*
 * Lets the player search a dice pool and draw the chosen die, optionally from the discard pile.
 * Two frames after the cast condition passes, the die the player just discarded is held out of the
 * pool as voidSeekDice. The held die is put back when the search panel is skipped because the pool
 * is empty or no enemy is active. It is also put back just before a choice is applied, after which
 * the chosen die's count is lowered and DrawDicesState draws it.
 */
using GalreNia;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "SearchDiceOnPoolDrawAction", menuName = "Data/Battle/Battle Actions/Tactical Actions/SearchDiceOnPoolDraw Action")]
    public class SearchDiceOnPoolDrawAction : SearchDiceOnPoolAction
    {
        [Header("SearchDiceOnPoolAction Specifics")]
        [SerializeField] private GameStates.DrawDicesState drawDicesState;
        [SerializeField] private bool drawFromDiscard;

        [Header("Player Effects List")]
        [SerializeField] private PlayerEffectsList playerEffectsList;

        /// <summary>
        /// Holds the die taken out of the pool until it is returned; it is cleared on return.
        /// </summary>
        private Dice voidSeekDice;
        protected override void AfterCheckConditionToBeCasted()
        {
            // The removal is delayed two frames, while the base step runs now.
            InvokeAlternatives.InvokeAfterMultipleFrames(CoroutineHandler.Instance, 2, () =>
            {
                RemoveLastFromPoolPlayedDiceIfVoidSeek();
            });
            base.AfterCheckConditionToBeCasted();
        }

        protected override bool BeforeShowSearchDicePanelCheck()
        {
            // Either early exit puts the held die back before telling the caller not to show the
            // panel.
            if (poolToChooseFrom.GetDicesAmount() == 0)
            {
                ReturnToPoolLastPlayedDiceIfVoidSeek();
                return false;
            }

            if (BattleHandler.Instance.CurrentCorruptedAnimals.IsAnyEnemyActive() == false)
            {
                ReturnToPoolLastPlayedDiceIfVoidSeek();
                return false;
            }

            return true;
        }

        private void RemoveLastFromPoolPlayedDiceIfVoidSeek()
        {
            DiceInstance lastActivatedDiceInstance = BattleHandler.Instance.LateCurrentActionInstance as DiceInstance;
            Debug.Log(lastActivatedDiceInstance);
            // Applies only when the last action came from a player die, drawFromDiscard is set,
            // the sands-of-time effect has not triggered and a die was just discarded.
            if (lastActivatedDiceInstance != null &&
                BattleHandler.Instance.IsSourcePlayer(lastActivatedDiceInstance.ActionOwner))
            {
                Debug.Log(drawFromDiscard);
                Debug.Log(!playerEffectsList.SandsOfTimeEffect.SandsOfTimeTriggered);
                Debug.Log(BattleHandler.Instance.JustDiscardedDice);
                if (drawFromDiscard &&
                    playerEffectsList.SandsOfTimeEffect.SandsOfTimeTriggered == false &&
                    BattleHandler.Instance.JustDiscardedDice != null)
                {
                    // Kept so the same die can be put back later; the count is adjusted without
                    // updating the pool text.
                    voidSeekDice = BattleHandler.Instance.JustDiscardedDice;
                    if (poolToChooseFrom.HasDice(voidSeekDice))
                        poolToChooseFrom.DecreaseDiceAmount(voidSeekDice, 1, updateDicePoolText: false);
                }
            }
        }

        private void ReturnToPoolLastPlayedDiceIfVoidSeek()
        {
            // Adds one back without updating the pool text, matching the removal.
            if (drawFromDiscard && voidSeekDice != null)
            {
                poolToChooseFrom.IncreaseDiceAmount(voidSeekDice, 1, updateDicePoolText: false);
                voidSeekDice = null;
            }
        }

        public override void DiceChosen(Dice dice)
        {
            // The held die is restored before the chosen die is removed, so the pool count is
            // whole again before this choice is applied.
            ReturnToPoolLastPlayedDiceIfVoidSeek();

            poolToChooseFrom.DecreaseDiceAmount(dice, 1, updateDicePoolText: true);

            // The discard flag must match drawFromDiscard or the die would be drawn from the wrong
            // pile.
            drawDicesState.DrawSpecificDice(new System.Collections.Generic.List<Dice> { dice }, drawFromDiscard: drawFromDiscard);

            OnHideSearchDiceOnPoolCanvas.Raise();
        }
    }
}
