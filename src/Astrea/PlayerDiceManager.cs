/*
 * Singleton entry point for the player's hand that forwards hand queries and changes to
 * PlayerDiceHolder and lays out the hand as a tilted arc. UpdateDiceInHandPosition moves dice past
 * handLimit into a pending discard list and places the remaining dice that are in a hand-related
 * state, animating each according to its state. CheckHandLimitAfterDraw then either clears the
 * player boost or starts one delayed disposal of the overflow. That disposal may trigger boost
 * purification during the draw turn, then raises the overflow dice through
 * OnDiscardUsedDicesWithoutExhaust. Two input helpers cancel an active drag and start
 * mouse-following from shortcut inputs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GalreNia.Events;
using NaughtyAttributes;

namespace Astrea
{
    public class PlayerDiceManager : ReferenceSingleton<PlayerDiceManager>
    {
        /// <summary>
        /// Reused scratch list of the dice that get a layout position; it is cleared at the start
        /// of every layout pass.
        /// </summary>
        private List<DiceInstance> diceInHandAux = new List<DiceInstance>();
        /// <summary>
        /// Dice past the hand limit that wait for disposal; layout passes fill it and
        /// DisposeHandLimitDices empties it.
        /// </summary>
        private List<DiceInstance> diceToBeDiscardedFromHandLimit = new List<DiceInstance>();
        /// <summary>
        /// True while a delayed hand-limit disposal is waiting or running.
        /// </summary>
        private bool disposingHandLimitDices;
        
        [Header("Dice In Hand Position")]
        [SerializeField] float diceDistanceHorizontal = 1.25f;
        [SerializeField] float diceDistanceVertical = 0.1f;
        [SerializeField] Vector2 diceStartPositionEven = new Vector2(0.5f, -4f);
        [SerializeField] Vector2 diceStartPositionOdds = new Vector2(0, -4f);
        [SerializeField] float diceZRotationMultiplier = 1;

        [Header("Dice In Hand Rotation")]
        [SerializeField] float diceXRotation;
        
        [Header("Hand Limit")]
        [SerializeField]int handLimit = 8;
        [SerializeField] float discardDicePassingHandLimitDelay;

        [Header("References")]
        [SerializeField] PlayerDiceHolder playerDiceHolder;

        [SerializeField] private ListDiceInstanceEvent OnDiscardUsedDicesWithoutExhaust;

        private Vector3[] diceFaceRotation;
        public int HandLimit => handLimit;

        public PlayerDiceHolder PlayerDiceHolder => playerDiceHolder;

        public Vector3[] DiceFaceRotation => diceFaceRotation;

        protected override void Awake()
        {
            base.Awake();

            // Six Euler rotations, one for each face index from 0 to 5, exposed through
            // DiceFaceRotation.
            diceFaceRotation = new Vector3[6] { new Vector3(0, 0, 0), new Vector3(180, 0, 180),
            new Vector3(90, 180, 0), new Vector3(90,0,0), new Vector3(0, 270, 0), new Vector3(0, 90, 0) };
        }

        public DiceInstance GetDiceInstanceFromHand(int index)
        {
            return playerDiceHolder.handDices[index];
        }

        public bool IsAnyPurifyCorruptAction(bool corrupt)
        {
            return playerDiceHolder.IsAnyPurifyCorruptAction(corrupt);
        }

        public void AddRerolledDiceAmount(int toAdd)
        {
            playerDiceHolder.AddReroledDiceAmount(toAdd);
        }

        public bool CanDrawMoreDices()
        {
            // True while the hand is below the limit: with handLimit 8, a hand of 7 dice allows
            // one more draw and a hand of 8 does not.
            return GetDiceInHandAmount() < handLimit;
        }

        public void AddDiceInstanceToHand(DiceInstance instance, Dice dice)
        {
            playerDiceHolder.AddDiceInstanceToHand(instance);

            // RemoveDiceInstanceFromHand removes instance.Dice from the preview, so the dice
            // passed here should be that instance's Dice to keep the preview matched.
            playerDiceHolder.HandDicePreview.Add(dice);
        }

        public void RemoveDiceInstanceFromHand(DiceInstance instance)
        {
            playerDiceHolder.RemoveDiceFromHand(instance);

            playerDiceHolder.HandDicePreview.Remove(instance.Dice);
        }

        public int GetDiceInHandAmount()
        {
            return playerDiceHolder.handDices.Count;
        }
        public int GetDiceInHandAmountForgeable()
        {
            int count = 0;

            for (int i = 0; i < playerDiceHolder.handDices.Count; i++)
            {
                // Counts the dice whose face action is not marked NonForgeable.
                if (playerDiceHolder.handDices[i].ActionFace.BattleAction.NonForgeable == false)
                {
                    count++;
                }
            }

            return count;
        }

        public List<DiceInstance> GetAllDicesFromHand()
        {
            return playerDiceHolder.handDices;
        }

        public void AddEnhancedDiceAmount(int amount)
        {
            playerDiceHolder.AddEnhancedDiceAmount(amount);
        }

        public void AddConvertedDiceAmount(int amount)
        {
            playerDiceHolder.AddConvertedDiceAmount(amount);
        }

        #region UpdateDiceInHand

        public void UpdateDiceInHandPosition(Action afterPositionedAction = null)
        {
            List<DiceInstance> diceList = GetAllDicesFromHand();

            diceInHandAux.Clear();

            /// Separating the dice in hand and adding to aux and putting dices out of the hand limit in the to be discard
            for (int i = 0; i < diceList.Count; i++)
            {
                // Hand order decides the overflow: each die at index handLimit or beyond is queued
                // once for disposal and gets no position.
                if (i >= handLimit)
                {
                    if (!diceToBeDiscardedFromHandLimit.Contains(diceList[i]))
                        diceToBeDiscardedFromHandLimit.Add(diceList[i]);

                    continue;
                }

                // Only dice in one of these five states are positioned; dice in any other state
                // keep their place and do not count toward the layout size.
                if (diceList[i].DiceState != DiceState.OnHand && diceList[i].DiceState != DiceState.ReturningToHandAfterDrag
                    && diceList[i].DiceState != DiceState.FinishedRolling && diceList[i].DiceState != DiceState.ReturningToHandAfterDiceCastSpace
                    && diceList[i].DiceState != DiceState.ReturningToHandAfterTargetSpace)
                    continue;

                diceInHandAux.Add(diceList[i]);
            }

            /// Calculating positions
            int middlePositionValue = Mathf.FloorToInt(diceInHandAux.Count / 2f);
            bool isDiceAmountEven = diceInHandAux.Count % 2 == 0;

            // The layout works on the positioned count n with middle = floor(n/2), and the x
            // ratios run from -middle upward by one per die.
            int xPositionRatio = -middlePositionValue;
            float yPositionRatio = -middlePositionValue;

            Vector2 diceStartPosition = isDiceAmountEven ? diceStartPositionEven : diceStartPositionOdds;


            for (int i = 0; i < diceInHandAux.Count; i++)
            {
                DiceInstance diceInstance = diceInHandAux[i];

                Vector2 diceTargetPos = new Vector2(diceStartPosition.x + diceDistanceHorizontal * xPositionRatio, diceStartPosition.y + yPositionRatio * diceDistanceVertical);
                float diceZRotation;

                if (!isDiceAmountEven)
                {
                    // Odd counts tilt symmetrically around the middle die; n=5 gives tilts of 2,
                    // 1, 0, -1 and -2 times diceZRotationMultiplier.
                    diceZRotation = (middlePositionValue - i) * diceZRotationMultiplier;
                }
                else
                {
                    // Even counts keep the two middle dice upright; n=4 gives tilts of 1, 0, 0 and
                    // -1 times the multiplier.
                    if (i == middlePositionValue - 1 || i == middlePositionValue)
                    {
                        diceZRotation = 0;
                    }
                    else if (i < middlePositionValue)
                    {
                        diceZRotation = (middlePositionValue - i - 1) * diceZRotationMultiplier;
                    }
                    else
                    {
                        diceZRotation = (middlePositionValue - i) * diceZRotationMultiplier;
                    }

                }

                DiceState state = diceInstance.DiceState;

                // Each state picks its own move. Freshly rolled dice play the draw animation and
                // receive afterPositionedAction, returning dice play their return animation, and
                // dice already in hand only have their position adjusted.
                if (state == DiceState.FinishedRolling)
                {
                    diceInstance.PlayAnimationAfterDiceDraw(diceTargetPos, diceXRotation, diceZRotation, afterPositionedAction);
                }
                else if (state == DiceState.ReturningToHandAfterDiceCastSpace || state == DiceState.ReturningToHandAfterDrag)
                {
                    diceInstance.PlayGoBackToHandFromDiceCastSpaceOrFromDragAnimation(diceTargetPos, diceXRotation, diceZRotation);
                }
                else if (state == DiceState.ReturningToHandAfterTargetSpace)
                {
                    diceInstance.PlayGoBackToHandFromTargetSpaceAnimation(diceTargetPos, diceXRotation, diceZRotation);
                }
                else if (state == DiceState.OnHand)
                {
                    diceInstance.DiceMovement.PlayAdjustDicePositionInHand(diceTargetPos, diceXRotation, diceZRotation);
                }

                xPositionRatio++;

                // The y ratio climbs up to the middle and falls after it, so with a positive
                // diceDistanceVertical the middle sits highest. n=5 uses -2, -1, 0, -1, -2, and
                // n=4 skips the change after index middle-1, giving -2, -1, -1, -2.
                if (i >= middlePositionValue && !isDiceAmountEven)
                {
                    yPositionRatio--;
                }
                else if (i != middlePositionValue - 1 || !isDiceAmountEven)
                {
                    if (i >= middlePositionValue)
                    {
                        yPositionRatio--;
                    }
                    else
                    {
                        yPositionRatio++;
                    }
                }
            }

            // Runs on every layout pass, even when nothing overflowed.
            CheckHandLimitAfterDraw(afterPositionedAction);
        }

        private void CheckHandLimitAfterDraw(Action afterPositionedAction)
        {
            if (diceToBeDiscardedFromHandLimit.Count == 0)
            {
                // With no overflow, during the draw turn and while Bottled Aurora is not active,
                // IsPlayerBoostActiveRemoveIt is called.
                if (ReferenceSingleton<TurnManager>.Instance.CurrentTurn == ReferenceSingleton<TurnManager>.Instance.DrawTurn && !ReferenceSingleton<AssetsReference>.Instance.MiscOmensHandler.IsBottledAuroraActive())
                    ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<PlayerEffects>().IsPlayerBoostActiveRemoveIt();

                return;
            }

            // Only one disposal coroutine runs at a time; overflow added meanwhile is still picked
            // up because the list is read after the delay.
            if (disposingHandLimitDices)
                return;

            disposingHandLimitDices = true;
            StartCoroutine(DisposeHandLimitDices(afterPositionedAction));
        }

        private System.Collections.IEnumerator DisposeHandLimitDices(Action afterPositionedAction)
        {
            yield return new WaitForSeconds(discardDicePassingHandLimitDelay);

            PlayerEffects playerEffects = ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<PlayerEffects>();
            bool isPlayerBoostActive = playerEffects.IsPlayerBoostActive(false);
            bool isPlayerLinkBoostActive = playerEffects.IsPlayerLinkBoostActive(false);

            // During the draw turn, an active boost or link boost triggers purification that is
            // given the number of overflow dice. The Bottled Aurora check only feeds the second
            // argument for the regular boost.
            if (ReferenceSingleton<TurnManager>.Instance.CurrentTurn == ReferenceSingleton<TurnManager>.Instance.DrawTurn && (isPlayerBoostActive || isPlayerLinkBoostActive))
            {
                yield return new WaitForSeconds(0.4f);
                playerEffects.IsPlayerBoostActive(true);
                playerEffects.IsPlayerLinkBoostActive(true);

                yield return new WaitForSeconds(0.5f);

                if(isPlayerBoostActive)
                {
                    ReferenceSingleton<BattleHandler>.Instance.Boost = true;

                    playerEffects.ActivatePlayerBoostPurification(diceToBeDiscardedFromHandLimit.Count, !ReferenceSingleton<AssetsReference>.Instance.MiscOmensHandler.IsBottledAuroraActive());
                }

                if (isPlayerLinkBoostActive)
                {
                    ReferenceSingleton<BattleHandler>.Instance.LinkBoost = true;

                    playerEffects.ActivatePlayerBoostPurification(diceToBeDiscardedFromHandLimit.Count, false);
                }
                
                yield return new WaitForSeconds(0.4f);
            }

            /// Adding a delayed action that will call the "afterPositionedAction" after the last dice is discarded
            for (int i = 0; i < diceToBeDiscardedFromHandLimit.Count; i++)
            {
                // Each overflow die gets the callback. DiceDiscardingHandler invokes
                // AfterDiscardAction as each die's animation ends, so when it receives this event
                // afterPositionedAction runs once per die.
                diceToBeDiscardedFromHandLimit[i].AfterDiscardAction = () =>
                {
                    afterPositionedAction?.Invoke();
                };
            }

            OnDiscardUsedDicesWithoutExhaust.Raise(diceToBeDiscardedFromHandLimit.Duplicate());

            // Clearing the list and resetting the flag lets a later layout pass queue and dispose
            // of a new overflow.
            diceToBeDiscardedFromHandLimit.Clear();

            disposingHandLimitDices = false;
        }

        public void CheckIfAnyDiceIsBeingDraggedAndCancelDrag()
        {
            // If a dice is being dragged and it's dragging disposed (get returned because of some reason) we need to the dice to that position
            List<DiceInstance> diceList = GetAllDicesFromHand();

            for (int i = 0; i < diceList.Count; i++)
            {
                if (diceList[i].Dragging)
                {
                    // Only the first dragged die is handled: it is marked as returning from a
                    // target space, its drag is ended and the cursor is toggled back on.
                    diceList[i].SetDiceState(DiceState.ReturningToHandAfterTargetSpace);
                    diceList[i].SetDragging(false);

                    ReferenceSingleton<CursorHandler>.Instance.ToggleCursor(true);

                    return;
                }
            }
        }

        public void CheckShortcutInputDiceStartFollowingMouse()
        {
            List<DiceInstance> diceList = playerDiceHolder.handDices.Duplicate();

            for (int i = 0; i < diceList.Count; i++)
            {
                // Nothing starts while any die is already following the mouse.
                if (diceList[i].IsFollowingMouse())
                {
                    return;
                }
            }

            // Shortcut i maps to the i-th die still in the OnHand state, in hand order, so
            // GetDiceButtonUpInputs needs an entry for each such die.
            diceList.RemoveAll(diceInstance => diceInstance.DiceState != DiceState.OnHand);

            for (int i = 0; i < diceList.Count; i++)
            {
                if(Astrea.InputManager.instance.GetDiceButtonUpInputs[i].Invoke())
                {
                    diceList[i].StartFollowingMouse();
                }
            }
        }
        #endregion
    }
}
