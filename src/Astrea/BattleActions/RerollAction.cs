/*
 * Rerolls a set of dice and then returns the battle to the right state once the dice have settled.
 * The set is either the chosen dice, the whole player hand, or dice passed in from outside. Cast
 * marks the reroll as triggered and fires reroll omens. If an Orrery or Sages Card blessing is
 * active, it hands the dice to the draw-dice state; otherwise it enters the rerolling state. Five
 * frames later it records the count, runs reroll effects and rolls. Roll-end callbacks increment
 * dicesRerollCount, and positioning callbacks increment dicesPositionedCounter; each counter is
 * compared to the shared reroll amount. The last step unlocks the action queue, picks the next
 * state and resets the runtime fields.
 */
using System.Collections.Generic;
using GalreNia.Events;
using GalreNia.Variables;
using UnityEngine;
using GalreNia;
using NaughtyAttributes;
using UnityEngine.Events;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "RerollAction", menuName = "Data/Battle/Battle Actions/Tactical Actions/Reroll Action")]
    public class RerollAction : ChooseDiceAction
    {
        /// <summary>
        /// This shared value is the target that both completion counters compare against.
        /// </summary>
        public IntReference DiceToRerollAmountIntReference => diceToRerollAmountIntReference;
        
        [Header("Rolling Variables")]
        [SerializeField] private FloatReference zGravityFloatReference;
        [SerializeField] private FloatReference timeToIncreaseGravityFloatReference;

        [Header("Events")] 
        [SerializeField] private VoidEvent OnRollDices;

        [Header("References")] 
        [SerializeField] private GameObjectReference playerGameObjectReference;

        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;
        [SerializeField] private CurrentCompanions currentCompanions;
        
        [Header("Dice To Reroll Amount")] 
        [SerializeField] private IntReference diceToRerollAmountIntReference;

        [Header("Omens")] 
        [SerializeField] private MiscOmensHandler miscOmensHandler;

        [Header("Debug")] 
        [HorizontalLine(2, color: EColor.Red)]
        [SerializeField] protected bool verbose;

        /// <summary>
        /// These fields are not serialized, so they never persist in the asset; ResetVariables
        /// clears them.
        /// </summary>
        [System.NonSerialized]
        [Header("Runtime")]
        [ShowNonSerializedField]
        private int dicesRerollCount;
        [System.NonSerialized]
        [ShowNonSerializedField] private int dicesPositionedCounter;
        [System.NonSerialized]
        [ShowNonSerializedField] private bool bottledAuroraReroll;

        /// <summary>
        /// Returns false when too few dice would take part, or when the player is stunned by an
        /// effect or by any active animal's stunning aura. For the player hand, 1 die in hand with
        /// no other active dice is refused, while 1 in hand with 2 companion or enemy dice is
        /// allowed. A non-player owner is refused when the hand is empty and at most 1 other die
        /// exists, and it skips the stun checks.
        /// </summary>
        public override bool CheckConditionToBeCasted(bool playerHand, DiceOwnerEnum diceOwnerEnum)
        {
            int playerDiceInHandCount = ReferenceSingleton<PlayerDiceManager>.Instance.GetAllDicesFromHand().Count;
            
            List<GameObject> whoIsAlive = new List<GameObject>();
            whoIsAlive.AddRange(currentCompanions.ActiveCompanions);
            whoIsAlive.AddRange(currentCorruptedAnimals.activeCorruptedAnimals);

             int otherCharactersActivatedDices = 0;
             
             for (int i = 0; i < whoIsAlive.Count; i++)
             {
                 otherCharactersActivatedDices += whoIsAlive[i].GetComponent<UnitsDiceActivation>().GetDiceInstancesToRoll(true).Count;
             }
            
            bool reachedLimit = false;
            
            //Verify if we can still reroll
            if (diceOwnerEnum == DiceOwnerEnum.PLAYER)
            {
                if (playerHand)
                {
                    //We are targeting player hand dices
                    if (playerDiceInHandCount <= 1 && otherCharactersActivatedDices == 0)
                        reachedLimit = true;
                }
                else
                {
                    if (playerDiceInHandCount == 0 && otherCharactersActivatedDices == 0)
                        reachedLimit = true;
                }
            }
            else
            {
                if (playerDiceInHandCount == 0 && otherCharactersActivatedDices <= 1)
                    reachedLimit = true;
            }
            
            if (reachedLimit)
                return false;
            
            
            //Check Enemy Stun Status 
            bool playerStunned = false;

            //Player Reroll
            if (diceOwnerEnum == DiceOwnerEnum.PLAYER)
            {
                // Any single animal with an active stunning aura counts as stunning the player.
                playerStunned = playerGameObjectReference.value.GetComponent<PlayerEffects>().IsPlayerStunnedEffect();

                if (!playerStunned)
                {
                    for (int i = 0; i < currentCorruptedAnimals.activeCorruptedAnimals.Count; i++)
                    {
                        if (currentCorruptedAnimals.activeCorruptedAnimals[i].GetComponent<CorruptedAnimalEffects>().IsStunningAuraActive())
                        {
                            playerStunned = true;
                        }
                    }
                }

            }

            return !playerStunned;
        }

        public override void ActionSelected(int amount)
        {
            base.ActionSelected(amount);
            // Reset after the base call, so each selection starts with zeroed counters and no
            // bottled aurora flag.
            ResetVariables();
        }

        /// <summary>
        /// Called at selection, before an external or omen cast, and after completion. It also
        /// zeroes the shared reroll amount and clears the reroll flag on the draw-dice state.
        /// </summary>
        public override void ResetVariables()
        {
            base.ResetVariables();
            bottledAuroraReroll = false;
            diceToRerollAmountIntReference.SetValue(0);
            dicesRerollCount = 0;
            dicesPositionedCounter = 0;
            ReferenceSingleton<GameStateManager>.Instance.DrawDiceState.SetRerollTriggered(false);
        }

        public void ExternalCast(List<DiceInstance> diceInstances, RollDiceActionType rollDiceActionType, GameObject source = null)
        {
            // Reset before appending, so counters from an earlier reroll cannot end this one
            // early.
            ResetVariables();

            diceList.AddRange(diceInstances);
            Cast(rollDiceActionType, source);
        }

        public override void Cast(GameObject source)
        {
            // A plain cast is always treated as a REROLL.
            Cast(RollDiceActionType.REROLL, source);
        }

        /// <summary>
        /// The dice list is filled, the game state is set, and then the real work waits five
        /// frames. Blessing paths leave the rolling to the draw-dice state, so this action's
        /// counters are never used for them.
        /// </summary>
        private void Cast(RollDiceActionType rollDiceActionType, GameObject source)
        {
            bool orreryTriggered = false;
            bool sagesCardTriggered = false;
            // Flagged before any branch, so the draw-dice state knows a reroll is under way, even
            // on blessing paths.
            ReferenceSingleton<GameStateManager>.Instance.DrawDiceState.SetRerollTriggered(true);

            // A REROLL with no chosen dice means the whole hand. Each die's current position is
            // saved first, so it can return to where it lay.
            if (rollDiceActionType == RollDiceActionType.REROLL && diceList.Count == 0) //This is to re-roll the player hand dices
            {
                for (int i = 0; i < ReferenceSingleton<PlayerDiceManager>.Instance.GetAllDicesFromHand().Count; i++)
                {
                    DiceInstance diceInstance = ReferenceSingleton<PlayerDiceManager>.Instance.GetAllDicesFromHand()[i];
                    diceInstance.SetOriginalPositionAsCurrentPosition();
                    
                    diceList.Add(diceInstance);
                }
            }
            
            // Omens run only for REROLL and EXTERNALREROLL. With the Orrery blessing, each die is
            // registered with the draw-dice state, and its roll end reports there instead of to
            // OnRerollActionEnded.
            if (rollDiceActionType == RollDiceActionType.REROLL || rollDiceActionType == RollDiceActionType.EXTERNALREROLL)
            {
                miscOmensHandler.ActivateRerollOmens(diceList);

                if (ReferenceSingleton<GameStateManager>.Instance.DrawDiceState.OrreryBlessingTriggered)
                {
                    orreryTriggered = true;
                    ReferenceSingleton<GameStateManager>.Instance.SetActionQueueLock(true);

                    for (int i = 0; i < diceList.Count; i++)
                    {
                        ReferenceSingleton<GameStateManager>.Instance.DrawDiceState.AddDiceToRoll(diceList[i]);
                        diceList[i].SetupDiceToRoll(() =>
                        {
                            ReferenceSingleton<GameStateManager>.Instance.DrawDiceState.OnRollingDiceEnded();
                        });
                    }
                }
            }
            else if (rollDiceActionType == RollDiceActionType.NONREROLL && ReferenceSingleton<GameStateManager>.Instance.DrawDiceState.SagesCardBlessingTriggered)
            {
                sagesCardTriggered = true;
                ReferenceSingleton<GameStateManager>.Instance.SetActionQueueLock(true);
                //Cached but not rerolled because of Sages Card
                for (int i = 0; i < diceList.Count; i++)
                {
                    ReferenceSingleton<GameStateManager>.Instance.DrawDiceState.AddDiceToRoll(diceList[i]);
                    diceList[i].SetupDiceToRoll(() =>
                    {
                        ReferenceSingleton<GameStateManager>.Instance.DrawDiceState.OnRollingDiceEnded();
                    });
                }
            }

            if (!orreryTriggered && !sagesCardTriggered)
            {
                // Types other than these four skip the queue lock and state change here but are
                // still rolled later.
                if (rollDiceActionType == RollDiceActionType.REROLL || rollDiceActionType == RollDiceActionType.REACTIVATE || rollDiceActionType == RollDiceActionType.EXTERNALREROLL || rollDiceActionType == RollDiceActionType.NONREROLL)
                {
                    ReferenceSingleton<GameStateManager>.Instance.SetActionQueueLock(true);
                    ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.RerollingDiceState);
                }
            }

            // The rest of the cast runs five frames later.
            InvokeAlternatives.InvokeAfterMultipleFrames(ReferenceSingleton<CoroutineHandler>.Instance, 5, () =>
            {
                PlayerDiceManager playerDiceManager = ReferenceSingleton<PlayerDiceManager>.Instance;
                
                if (!orreryTriggered && !sagesCardTriggered)
                {
                    // This runs only if the list is still empty after five frames, for example
                    // when the hand was empty at cast time.
                    if (rollDiceActionType == RollDiceActionType.REROLL && diceList.Count == 0) //This is to re-roll the player hand dices
                    {
                        for (int i = 0; i < playerDiceManager.GetAllDicesFromHand().Count; i++)
                        {
                            DiceInstance diceInstance = playerDiceManager.GetAllDicesFromHand()[i];
                            diceInstance.SetOriginalPositionAsCurrentPosition();
                            
                            diceList.Add(diceInstance);
                            
                        }
                    }
                    
                    // Not updated on blessing paths, so the counter targets stay as reset there.
                    diceToRerollAmountIntReference.ChangeAmount(diceList.Count);
                }

                // Only REROLL records reroll statistics and the achievement, runs player reroll
                // effects and unhides the faces. Enemy reroll effects also need the source to be
                // the player.
                if (rollDiceActionType == RollDiceActionType.REROLL)
                {
                    playerDiceManager.AddRerolledDiceAmount(diceList.Count);
                    playerDiceManager.PlayerDiceHolder.DiceInstanceRerolledListAndCheckAchievement(diceList);

                    if (ReferenceSingleton<BattleHandler>.Instance.IsSourcePlayer(source))
                    {
                        var activeCorruptedAnimals = currentCorruptedAnimals.activeCorruptedAnimals;
                    
                        for (int i = 0; i < activeCorruptedAnimals.Count; i++)
                        {
                            activeCorruptedAnimals[i].GetComponent<CorruptedAnimalEffects>().OnRerollEffects(diceList.Count);
                        }
                    }

                    ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<PlayerEffects>().OnRerollEffects(diceList.Count);
                    
                    //Unhiding the dicefaces V2 so the sprite is visible while the dice is rooling
                    for (int i = 0; i < diceList.Count; i++)
                    {
                        diceList[i].ToggleHideDiceFace(false);
                    }
                }

                if (!orreryTriggered && !sagesCardTriggered)
                {
                    RollDice(rollDiceActionType);
                }
                    

                DebugExtensions.DebugLogIfVerbose("REROLL ACTION: Rerolled " + diceToRerollAmountIntReference.Value + " dices", verbose);
            });
        }

        /// <summary>
        /// Rolls every die, raises the roll event, and after a configured delay sets gravity along
        /// z. OnRerollActionEnded later restores it to 9.81.
        /// </summary>
        public void RollDice(RollDiceActionType rollDiceActionType)
        {
            for (int i = 0; i < diceList.Count; i++)
            {
                SetupDieAndRoll(diceList[i], rollDiceActionType);
            }
            
            OnRollDices.Raise();
            InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance, timeToIncreaseGravityFloatReference.Value,() =>
            {
                Physics.gravity = new Vector3(0, 0, zGravityFloatReference.Value);
            });
        }

        /// <summary>
        /// The four reroll-style types use the normal roll setup, and any other type uses the
        /// repair setup. Both end in OnRerollActionEnded.
        /// </summary>
        public void SetupDieAndRoll(DiceInstance diceInstance, RollDiceActionType rollDiceActionType)
        {
            var Action = new System.Action(() =>
            {
                OnRerollActionEnded();
            });

            switch (rollDiceActionType)
            {
                case RollDiceActionType.REROLL:
                case RollDiceActionType.REACTIVATE:
                case RollDiceActionType.EXTERNALREROLL:
                case RollDiceActionType.NONREROLL:
                    
                    diceInstance.SetupDiceToRoll(Action);
                    break;
                default:
                    diceInstance.SetupDiceRollRepairAction(Action);
                    break;
            }
            
            diceInstance.DiceRolling.RollDice();
        }
        
        public void OnRerollActionEnded()
        {
            dicesRerollCount++;
            DebugExtensions.DebugLogIfVerbose("REROLL ACTION: dicesRerollCount = " + dicesRerollCount, verbose);

            // Uses equality, so only the matching call triggers completion. For example, with 3
            // dice the third roll end does, and any later call does nothing.
            if (dicesRerollCount == diceToRerollAmountIntReference.Value)
            {
                DebugExtensions.DebugLogIfVerbose("REROLL ACTION: Ended Rerolling!", verbose);
                // The hand repositioning callback and each non-player die's animation all feed the
                // same positioned counter.
                ReferenceSingleton<PlayerDiceManager>.Instance.UpdateDiceInHandPosition(() =>
                {
                    AfterDicePositioned();
                });

                FinishedRollingDiceEnemiesAndCompanions();
                Physics.gravity = new Vector3(0, 0, 9.81f);
            }
        }

        private void FinishedRollingDiceEnemiesAndCompanions()
        {
            for (int i = 0; i < diceList.Count; i++)
            {
                DiceInstance diceInstance = diceList[i];
                // Player dice are placed by the hand update above, so only companion and enemy
                // dice animate here.
                if (diceInstance.DiceOwnerEnum != DiceOwnerEnum.PLAYER)
                {
                    diceInstance.PlayAnimationAfterDiceDrawCompanionsAndEnemies(() => { AfterDicePositioned(); });
                }
            }
        }

        private void AfterDicePositioned()
        {
            dicesPositionedCounter++;
            // When the positioned count reaches the reroll amount, any bottled aurora boost is
            // removed and the queue is unlocked. Queued or running actions go to the queue state.
            // Otherwise, a non-player turn starts the next turn. On the player's turn, no active
            // enemy ends the turn, and active enemies return to choose-action unless end of battle
            // was already called.
            if (dicesPositionedCounter == diceToRerollAmountIntReference.Value)
            {
                if (bottledAuroraReroll)
                {
                    bottledAuroraReroll = false;
                    ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<PlayerEffects>().IsPlayerBoostActiveRemoveIt();
                }
                
                ReferenceSingleton<GameStateManager>.Instance.SetActionQueueLock(false);
                GameStateManager gameStateManager = ReferenceSingleton<GameStateManager>.Instance;

                if (gameStateManager.ActionsQueueState.IsAnyActionOnQueuesOrAnyActionsExecuting())
                {
                    gameStateManager.SetState(gameStateManager.ActionsQueueState);
                }
                else
                {
                    if (ReferenceSingleton<TurnManager>.Instance.CurrentTurn != ReferenceSingleton<TurnManager>.Instance.PlayerTurn)
                    {
                        gameStateManager.ActionsQueueState.OnActionsOnQueueEndedRef.Raise();
                        ReferenceSingleton<TurnManager>.Instance.StartNextTurn();
                    }
                    else
                    {
                        if (!currentCorruptedAnimals.IsAnyEnemyActive())
                        {
                            ReferenceSingleton<GameStateManager>.Instance.TryEnterEndPlayerTurnStateIfNotEndOfBattleStateAlreadyCalled(true);
                        }
                        else
                        {
                            if (!ReferenceSingleton<GameStateManager>.Instance.EndOfBattleStateAlreadyCalled)
                            {
                                gameStateManager.ActionsQueueState.OnActionsOnQueueEndedRef.Raise();
                                gameStateManager.SetChooseActionState();
                            }
                            else
                            {
                                Debug.Log("--GameStateManager: Trying to enter ActionsQueueState with endOfBattleStateAlreadyCalled!!!--");
                            }
                        }
                    }
                }

                // Clears counters only after the state change, so this completion runs once per
                // reroll.
                ResetVariables();
            }
        }
        
        public void RerollHandOmenCast()
        {
            ResetVariables();
            // The flag is set after the reset because the reset clears it. Completion then removes
            // the player's boost.
            bottledAuroraReroll = true;
            
            InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance, 0.1f,() =>
            {
                // Runs as a REROLL after a short delay; with an empty list it takes the whole
                // hand.
                Cast(null);
            });
        }
    }
}
