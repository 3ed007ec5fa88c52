/*
 * Sends dice that leave the hand to the discard pool or the draw pool, and animates each one
 * shrinking and arcing to that pool's button. OnDiscardUsedDices picks the destination for a
 * normal discard by checking Dice Gorger, the action's own draw-pool flag, Astral Rebound and the
 * Star Chart omen, in that order. The two WithoutExhaust entry points pass false for the draw
 * pool. DiscardDices then removes each die from the hand and updates pool counts one frame later
 * through UpdateDicePools. When each animation ends, it stores the die, runs its
 * AfterDiscardAction, refreshes the pool text and plays the shuffle sound.
 */
using Astrea.BattleActions;
using System;
using System.Collections.Generic;
using FMODUnity;
using GalreNia.Variables;
using UnityEngine;

namespace Astrea
{
    public class DiceDiscardingHandler : MonoBehaviour
    {
        [Header("Player Pool and Dice Reset")]
        [SerializeField] private PlayerDiceInventoryData playerDiceDiscardPool;
        [SerializeField] private PlayerDiceInventoryData playerDrawPool;
        [Header("Dice Discard Animation")]
        [SerializeField] private AnimationCurve discardAnimCurve;
        [SerializeField] private float discardAnimDuration;
        [SerializeField] private AnimationCurve discardAnimHeightCurve;
        [SerializeField] private float discardAnimHeigt;
        [SerializeField] private TransformReference discardPoolButtonTransformReference;
        [SerializeField] private TransformReference drawPoolButtonTransformReference;
        [SerializeField] FloatReference diceRollingZPosition;
        [SerializeField] private AnimationCurve scaleCurve;
        [SerializeField] private float scaleDuration;
        [SerializeField] private float startScallingDelay;
        [Header("Omen")]
        [SerializeField] private MiscOmensHandler miscOmensHandler;
        [Header("Sea Requiem")]
        [SerializeField] private SeaRequiemAction seaRequiemAction;
        [Header("Astral Rebound")]
        [SerializeField] private PlayerEffectsList playerEffectsList;
        [Header("Dice Gorger")]
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;

        [Header("SFX")]
        [SerializeField] EventReference uiDeckShuffleIn;

        public void OnDiscardUsedDices(List<DiceInstance> usedDices)
        {
            Debug.LogFormat("Dice Discarding: Discarding {0} dice", usedDices.Count);
            
            bool toDrawPool = false;

            // The per-die checks below run only when a single die is discarded; a list of two or
            // more goes straight to the Star Chart check.
            if (usedDices.Count == 1)
            {
                // Dice Gorger takes the die out of the hand and stores it at once, skipping pool
                // updates, animation and Sea Requiem counting.
                if (currentCorruptedAnimals.IsDiceGorgerActiveWithAtLeastOneAmount())
                {
                    DiceInstance diceInstanceToStore = usedDices.First();
                    ReferenceSingleton<PlayerDiceManager>.Instance.RemoveDiceInstanceFromHand(diceInstanceToStore);
                    diceInstanceToStore.StoreDiceInstance();

                    return;
                }

                if (usedDices[0].ActionFace.BattleAction.ToDrawPoolOnDisposeAction)
                {
                    toDrawPool = true;
                }

                if (!toDrawPool)
                {
                    UnitEffects unitEffects = ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<UnitEffects>();

                    // Astral Rebound applies only while CheckAstralReboundJustApplied is false;
                    // using it decreases the effect by one and sends the die to the draw pool.
                    if (unitEffects.IsEffectActive(playerEffectsList.AstralReboundEffect, false, true) && !playerEffectsList.AstralReboundEffect.CheckAstralReboundJustApplied())
                    {
                        unitEffects.IsEffectActiveAndDecreaseEffect(playerEffectsList.AstralReboundEffect, 1, false, true);

                        toDrawPool = true;
                    }   
                }
            }
            
            if (!toDrawPool)
            {
                // IsStarChartActiveActivateAction is called only when no earlier check chose the
                // draw pool, and its result decides the destination.
                toDrawPool = miscOmensHandler.IsStarChartActiveActivateAction();
            }

            DiscardDices(usedDices, false, toDrawPool);
        }

        public void OnDiscardUsedDicesWithoutExhaust(List<DiceInstance> usedDices)
        {
            Debug.LogFormat("Dice Discarding Without Exhaust: Discarding {0} dice", usedDices.Count);

            // Passing true for withoutExhaust keeps once-per-battle dice in the pools instead of
            // setting them aside.
            DiscardDices(usedDices, true, false);
        }

        public void OnDiscardUsedDicesWithoutExhaustEndOfTurn(List<DiceInstance> usedDices)
        {
            Debug.LogFormat("Dice Discarding Without Exhaust: Discarding {0} dice", usedDices.Count);

            // The end-of-turn flag sends dice straight to the discard pool, bypasses Purging
            // Anchor handling and leaves them out of the Sea Requiem count.
            DiscardDices(usedDices, true, false, true);
        }

        private void DiscardDices(List<DiceInstance> diceDiscardList, bool withoutExhaust, bool toDrawPool, bool endOfTurn = false)
        {
            int seaRequiemAmount = 0;

            for (int i = diceDiscardList.Count - 1; i >= 0; i--)
            {
                DiceInstance diceInstance = diceDiscardList[i];

                // A die leaves for the rest of the battle only on an exhausting discard outside
                // EndPlayerTurnState when its action is OncePerBattle. Such a die goes into
                // OncePerBattleDice and is stored immediately, with no animation and no pool
                // update.
                bool leavesForBattle = !withoutExhaust && ReferenceSingleton<GameStateManager>.Instance.CurrentState != ReferenceSingleton<GameStateManager>.Instance.EndPlayerTurnState && diceInstance.ActionFace.BattleAction.OncePerBattle;

                if (!leavesForBattle)
                {
                    UpdateDicePools(diceInstance, toDrawPool, endOfTurn);
                }
                
                ReferenceSingleton<PlayerDiceManager>.Instance.RemoveDiceInstanceFromHand(diceInstance);
                ReferenceSingleton<PlayerDiceManager>.Instance.PlayerDiceHolder.RemoveDiceRerolledFromRerolledDiceInstances(diceInstance);
                diceInstance.TryDiscardDiceFromTraySetTrailEmissionRate();

                if (leavesForBattle)
                {
                    diceInstance.ActionFace.BattleAction.OncePerBattleDice.IncreaseDiceAmount(diceInstance.Dice, 1, false, true);

                    diceInstance.StoreDiceInstance();
                    diceInstance.Discarding = false;

                    continue;
                }

                // Dice are counted one by one and the total is applied in a single call after the
                // loop: three discarded dice of which two carry the Sea Requiem action give
                // AddSeaRequiem(2). Dice set aside for the battle are not counted.
                if (!endOfTurn && diceDiscardList[i].Dice.DiceHasAction(seaRequiemAction))
                {
                    seaRequiemAmount++;
                }

                Transform diceInstanceTransform = diceInstance.transform;

                // Shrinking to zero starts after startScallingDelay and runs alongside the flight
                // below.
                InvokeAlternatives.Invoke(this, startScallingDelay, () =>
                {
                    Vector3 startScale = diceInstanceTransform.localScale;
                    StartCoroutine(CoroutineUtility.CurveRoutine(scaleDuration, scaleCurve, (t, v) =>
                    {
                        diceInstanceTransform.localScale = Vector3.Lerp(startScale, Vector3.zero, v);
                    }));
                });

                Vector3 startPosition = diceInstance.transform.position;

                Vector3 targetPosition;

                if (toDrawPool)
                {
                    // Targets sit beside the pool buttons, up and right of the draw button or up
                    // and left of the discard button, and diceRollingZPosition supplies the z
                    // offset.
                    targetPosition = drawPoolButtonTransformReference.value.position.ZeroZ() + new Vector3(1f, 0.5f, diceRollingZPosition.Value);
                }else
                {
                    targetPosition = discardPoolButtonTransformReference.value.position.ZeroZ() + new Vector3(-0.5f, 0.5f, diceRollingZPosition.Value);
                }

                StartCoroutine(CoroutineUtility.CurveRoutine(discardAnimDuration, discardAnimCurve, (t, v) =>
                {
                    // The lerp follows the curve value v, while the height bump evaluates
                    // discardAnimHeightCurve at t, so easing and arc height come from separate
                    // curves.
                    diceInstance.transform.position = Vector3.Lerp(startPosition, targetPosition, v) + Vector3.up * discardAnimHeigt * discardAnimHeightCurve.Evaluate(t);
                }, () =>
                {
                    diceInstance.StoreDiceInstance();
                    diceInstance.Discarding = false;
                    diceInstance.SetDisableDiscard(false);

                    diceInstance.AfterDiscardAction?.Invoke();
                    // Cleared after it is invoked, so a callback set on this die runs once.
                    diceInstance.AfterDiscardAction = null;
                    
                    if (toDrawPool)
                    {
                        playerDrawPool.UpdateDicePoolText();
                    }else
                    {
                        playerDiceDiscardPool.UpdateDicePoolText();
                    }

                    ReferenceSingleton<SFXHandler>.Instance.PlaySFX(uiDeckShuffleIn);
                }));
            }

            if (!endOfTurn && seaRequiemAmount > 0)
            {
                seaRequiemAction.AddSeaRequiem(seaRequiemAmount);
            }
        }

        private void UpdateDicePools(DiceInstance diceInstance, bool toDrawPool, bool endOfTurn)
        {
            // Without an OriginalDice no pool changes, but DiscardDices still removes and animates
            // the die.
            if (diceInstance.OriginalDice == null)
            {
                Debug.Log("-------diceToAddToPool is NULL------");
                return;
            }

            // Pool counts change one frame after the discard call rather than immediately.
            InvokeAlternatives.InvokeAfterFrame(this, () =>
            {
                if (endOfTurn)
                {
                    if (toDrawPool)
                    {
                        playerDrawPool.IncreaseDiceAmount(diceInstance.OriginalDice, 1);
                    }
                    else
                    {
                        playerDiceDiscardPool.IncreaseDiceAmount(diceInstance.OriginalDice, 1);
                    }
                }
                else
                {
                    // A Purging Anchor is told its destination and is added to the discard pool
                    // only while IsCasted is false, whatever toDrawPool says; a cast anchor is
                    // added to no pool here.
                    if (diceInstance.ActionFace.BattleAction is PurgingAnchorAction)
                    {
                        PurgingAnchorAction purgingAnchor = diceInstance.ActionFace.BattleAction as PurgingAnchorAction;

                        purgingAnchor.SetToDrawPool(toDrawPool);

                        if (!purgingAnchor.IsCasted)
                        {
                            playerDiceDiscardPool.IncreaseDiceAmount(diceInstance.OriginalDice, 1);
                        }
                        
                    }
                    else
                    {
                        if (toDrawPool)
                        {
                            playerDrawPool.IncreaseDiceAmount(diceInstance.OriginalDice, 1);
                        }
                        else
                        {
                            playerDiceDiscardPool.IncreaseDiceAmount(diceInstance.OriginalDice, 1);
                        }
                    }

                }

                // BattleHandler records the original die as just discarded only for moves to the
                // discard pool; a move to the draw pool resets it to null.
                if (!toDrawPool)
                {
                    ReferenceSingleton<BattleHandler>.Instance.SetJustDiscardedDice(diceInstance.OriginalDice);
                }
                else
                {
                    ReferenceSingleton<BattleHandler>.Instance.SetJustDiscardedDice(null);
                }

            });

        }
    }
}
