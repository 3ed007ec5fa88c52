/*
 * Runs the battle phase in which dice are drawn, spawned as 3D objects, rolled and then laid out
 * in hand, as a state asset driven by GameStateManager. Callers queue work through DrawActionCast,
 * DrawSpecificDice or DrawSpecificDiceFromMoreThanOnePool, which store an amount or a dice list
 * and enter the state a frame later; OnStartState then picks a draw path from what was stored.
 * DrawDices takes dice from the pool, reshuffling the discard when the pool runs short, and
 * SpawnPlayerDice copies each dice, applies status effects, registers it in hand and calls
 * RollDice. Each stopped dice reports through a callback, usually OnRollingDiceEnded, and once the
 * whole batch has stopped, positioning callbacks reach AfterDicePositioned, which leaves for the
 * action queue, the choose-action state or the next turn. Counters, lists and blessing flags are
 * shared by all these calls and are cleared by OnEndState and the reset methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Astrea.BattleActions;
using DG.Tweening;
using FMODUnity;
using GalreNia;
using GalreNia.Authoring.Templates;
using GalreNia.Events;
using GalreNia.Variables;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;

namespace Astrea.GameStates
{
    /// <summary>
    /// Made as an asset from the editor menu, so values in its NonSerialized fields stay on the
    /// asset between uses until OnEndState or one of the reset methods clears them.
    /// </summary>
    [CreateAssetMenu(fileName = "DrawDiceState", menuName = "Data/Battle/Game States/Draw Dices State")]
    public class DrawDicesState : GameState
    {
        [Header("Spawn Animation")]
        [SerializeField] private AnimationCurve diceMovingCurve;
        /// <summary>
        /// Length of the fly-in from spawn point to order position; RollDice adds
        /// delayBeforeRolling to it, so on a normal draw the dice only start rolling after they
        /// have arrived.
        /// </summary>
        [SerializeField] private float diceMovingDuration;
        /// <summary>
        /// Gap between neighbouring dice along x at the order position, scaled in SpawnPlayerDice
        /// by DefaultDrawDicesAmount divided by the number of dice drawn.
        /// </summary>
        [SerializeField] private float dice3DOrderPositionAdjustment;
        [SerializeField] private AnimationCurve diceCurveAnimationCurve;
        /// <summary>
        /// Peak extra height of the fly-in arc, multiplied by diceCurveAnimationCurve at each step
        /// and added to the straight-line position.
        /// </summary>
        [SerializeField] private float diceCurveHeight;
        [SerializeField] private float delayBeforeRolling;
        /// <summary>
        /// Offset along z added to every fly-in target position.
        /// </summary>
        [SerializeField] private FloatReference diceRollingZPosition;
        [Header("Rolling Variables")]
        [SerializeField] private FloatReference zGravityFloatReference;
        [SerializeField] private FloatReference timeToIncreaseGravityFloatReference;
        [Header("Player Assets")]
        [SerializeField] private PlayerDiceInventoryData playerDicePool;
        [SerializeField] private PlayerDiceInventoryData playerDiscard;
        [SerializeField] private PlayerDiceHolder playerDiceHolder;
        [SerializeField] private ReshuffleDiscardedDicesHandler reshuffleDiscardedDicesHandler;
        [SerializeField] private ActionInstanceData actionInstanceData;
        [Header("Current Units")]
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;
        [SerializeField] private CurrentCompanions currentCompanions;
        [Header("Events")]
        [SerializeField] private VoidEvent OnRollDices;
        [Header("Components")]
        [SerializeField] private TransformReference dice3DSpawnPosition;
        [SerializeField] private TransformReference dice3DOrderPosition;
        /// <summary>
        /// Spawn point used instead of dice3DSpawnPosition for dice marked as coming from the
        /// discard.
        /// </summary>
        [SerializeField] private TransformReference dice3DDiscardSpawnPosition;
        [SerializeField] private GameObjectReference playerGameObjectReference;
        [SerializeField] private GameObject diceInstance3DPrefab;
        [Header("Effects")]
        [SerializeField] private PlayerEffectsList playerEffectsList;
        [SerializeField] private EffectsList effectsList;
        [SerializeField] private CorruptedAnimalEffectsList corruptedAnimalEffectsList;
        [Header("Omens")]
        [SerializeField] private MiscOmensHandler miscOmensHandler;
        /// <summary>
        /// Tier whose dice DrawDices prefers while the Singularity Sextant omen is active.
        /// </summary>
        [SerializeField] private DiceTier riskyDiceTier;
        [Header("Reroll Action")]
        [SerializeField] private RerollAction rerollAction;
        [Header("SFX")]
        [SerializeField] private EventReference uiDiceDrawingToHandSFX;
        
        [Header("Debug")]
        [SerializeField] private bool verbose;
        
        /// <summary>
        /// Dice requested by name rather than drawn at random; while non-empty, OnStartState skips
        /// the normal turn draw and SpawnPlayerDice skips the fly-in and the delayed roll.
        /// </summary>
        [NonSerialized] private List<Dice> drawSpecificDiceList = new List<Dice>();
        /// <summary>
        /// Flags paired by index with the dice being spawned; true means that dice appears at the
        /// discard spawn point, and indexes past the end count as false.
        /// </summary>
        [NonSerialized] private List<bool> drawFromDiscardList = new List<bool>();
        /// <summary>
        /// When non-empty, DrawDices uses exactly this list instead of picking at random;
        /// OverrideDiceDraw fills it and OnEndState clears it.
        /// </summary>
        [SerializeField] private List<Dice> overrideDiceDrawList = new List<Dice>();
        /// <summary>
        /// Sum of every DrawActionCast amount since the state last ended; zero together with an
        /// empty drawSpecificDiceList marks the normal turn draw.
        /// </summary>
        [NonSerialized,ShowNonSerializedField] private int drawDiceActionAmount = 0;
        [NonSerialized,ShowNonSerializedField]  private bool drawFromDiscard = false;
        /// <summary>
        /// Number of dice that have reported a stopped roll in the current batch; compared with
        /// diceToRollList.Count and zeroed when the batch completes and when the state starts.
        /// </summary>
        [NonSerialized,ShowNonSerializedField] private int dicesRolledCounter = 0;
        /// <summary>
        /// Goal for dicesPositionedCounter, raised by one for every stopped roll and zeroed once
        /// positioning is complete.
        /// </summary>
        [NonSerialized, ShowNonSerializedField] private int diceToPositionAmount = 0;
        [NonSerialized, ShowNonSerializedField] private int dicesPositionedCounter = 0;
        /// <summary>
        /// True while reshuffleDiscardedDicesHandler runs; while set, a finished batch is not
        /// completed and the delayed gravity change is skipped.
        /// </summary>
        [NonSerialized, ShowNonSerializedField] private bool shufflingDice = false;
        /// <summary>
        /// Every dice of the current batch: player, enemy, companion and any added through
        /// AddDiceToRoll. Its Count is the batch size that OnRollingDiceEnded waits for, and it is
        /// cleared when the batch completes.
        /// </summary>
        [NonSerialized] private List<DiceInstance> diceToRollList = new List<DiceInstance>();
        [NonSerialized] private bool orreryBlessingTriggered = false;
        [NonSerialized] private bool sagesCardBlessingTriggered = false;
        /// <summary>
        /// When set while neither blessing flag is set, stopped player dice report to rerollAction
        /// instead of OnRollingDiceEnded, and drawn counts are added to its reroll amount.
        /// </summary>
        [NonSerialized] private bool rerollTriggered = false;
        public int DrawDiceActionAmount => drawDiceActionAmount;
        public List<Dice> DrawSpecificDiceList => drawSpecificDiceList;

        /// <summary>
        /// Returns true as soon as one tracked dice is in the Rolling state; an empty list gives
        /// false, so dice from a batch already cleared from diceToRollList never count.
        /// </summary>
        public bool IsAnyDiceRolling()
        {
            if (diceToRollList.Count > 0)
            {
                for (int i = 0; i < diceToRollList.Count; i++)
                {
                    if(diceToRollList[i].DiceState == DiceState.Rolling) 
                    {   
                        return true;
                    }
                }
            }
            return false;
        }
        public bool OrreryBlessingTriggered => orreryBlessingTriggered;
        public void SetOrreryBlessingTriggered(bool value) => orreryBlessingTriggered = value;
        public bool SagesCardBlessingTriggered => sagesCardBlessingTriggered;
        public void SetSagesCardBlessingTriggered(bool value) => sagesCardBlessingTriggered = value;
        public void SetRerollTriggered(bool value) => rerollTriggered = value;

        /// <summary>
        /// Queues specific dice with per-dice spawn points: interaction is blocked at once, both
        /// lists are stored and the state is entered a frame later. drawFromDiscardList pairs with
        /// dicesToDraw by index. No amount is added, so unless one is already pending, OnStartState
        /// spawns these dice directly without taking them from the pool.
        /// </summary>
        public void DrawSpecificDiceFromMoreThanOnePool(List<Dice> dicesToDraw, List<bool> drawFromDiscardList)
        {
            var gameStateManager = ReferenceSingleton<GameStateManager>.Instance;
            // Blocking interaction now, rather than with the deferred state change, keeps the
            // player from acting during the frame before the state starts.
            gameStateManager.SetNoInteractionState();

            this.drawFromDiscardList = drawFromDiscardList;
            drawSpecificDiceList = dicesToDraw;
            
            InvokeAlternatives.InvokeAfterFrame(ReferenceSingleton<CoroutineHandler>.Instance, () =>
            {
                DebugExtensions.DebugLogIfVerbose($"DRAW DICE STATE: OnDrawActionCast", verbose);
                gameStateManager.SetState(gameStateManager.DrawDiceState);
            });
        }

        /// <summary>
        /// Queues specific dice where one flag marks all of them as coming from the discard. A
        /// Sage's Card draw made while this state is already running spawns the dice straight away,
        /// so they join the current batch; every other call stores the dice and enters the state a
        /// frame later. The Sage's Card flag is set in both of its branches, which later delays the
        /// roll by two frames and keeps these dice out of reroll handling.
        /// </summary>
        public void DrawSpecificDice(List<Dice> dicesToDraw, bool drawFromDiscard = false, bool sagesCardDraw = false)
        {
            var gameStateManager = ReferenceSingleton<GameStateManager>.Instance;
            
            if(sagesCardDraw)
            {
                SetSagesCardBlessingTriggered(true);

                if (gameStateManager.CurrentState != gameStateManager.DrawDiceState)
                {
                    DrawSpecificDiceFromMoreThanOnePool();
                    return;
                }

                DebugExtensions.DebugLogIfVerbose($"DRAW DICE STATE: DrawDices", verbose);
                SpawnPlayerDice(dicesToDraw);
            }
            else
            {
                DrawSpecificDiceFromMoreThanOnePool();
            }

            // Local helper reading the captured parameters; unlike the public method with the same
            // name it stores one discard flag for all the dice instead of a flag list.
            void DrawSpecificDiceFromMoreThanOnePool()
            {
                gameStateManager.SetNoInteractionState();

                this.drawFromDiscard = drawFromDiscard;
                drawSpecificDiceList = dicesToDraw;
            
                InvokeAlternatives.InvokeAfterFrame(ReferenceSingleton<CoroutineHandler>.Instance, () =>
                {
                    DebugExtensions.DebugLogIfVerbose($"DRAW DICE STATE: OnDrawActionCast", verbose);
                    gameStateManager.SetState(gameStateManager.DrawDiceState);
                });
            }
        }
        /// <summary>
        /// The next DrawDices call draws exactly these dice instead of random ones.
        /// </summary>
        public void OverrideDiceDraw(List<Dice> dicesToDraw)
        {
            overrideDiceDrawList = dicesToDraw;
        }
        /// <summary>
        /// Queues a draw of a number of random dice. A Spectral Harvester draw made while this
        /// state is running calls DrawDices directly a frame later without touching
        /// drawDiceActionAmount, so those dice join the running batch; other calls go through
        /// OnAmount and enter the state.
        /// </summary>
        public void DrawActionCast(int amount, bool spectralHarvesterDraw = false)
        {
            var gameStateManager = ReferenceSingleton<GameStateManager>.Instance;
            
            if(spectralHarvesterDraw)
            {
                if (gameStateManager.CurrentState != gameStateManager.DrawDiceState)
                {
                    OnAmount();
                    return;
                }

                InvokeAlternatives.InvokeAfterFrame(ReferenceSingleton<CoroutineHandler>.Instance, () =>
                {
                    DebugExtensions.DebugLogIfVerbose($"DRAW DICE STATE: DrawDices", verbose);
                    ReferenceSingleton<CoroutineHandler>.Instance.Run(DrawDices(amount));
                });
            }
            else
            {
                OnAmount();
            }

            void OnAmount()
            {
                gameStateManager.SetNoInteractionState();

                // Amounts add up until OnEndState zeroes them: two calls with 2 and 3 before the
                // state starts make OnStartState draw 5.
                drawDiceActionAmount = drawDiceActionAmount + amount;
                InvokeAlternatives.InvokeAfterFrame(ReferenceSingleton<CoroutineHandler>.Instance, () =>
                {
                    DebugExtensions.DebugLogIfVerbose($"DRAW DICE STATE: OnDrawActionCast", verbose);
                    gameStateManager.SetState(gameStateManager.DrawDiceState);
                });
            }
        }
        /// <summary>
        /// An added dice raises the batch size, so the batch only completes after that dice has
        /// also reported through OnRollingDiceEnded.
        /// </summary>
        public void AddDiceToRoll(DiceInstance diceInstance) => diceToRollList.Add(diceInstance);
        /// <summary>
        /// Clears per-batch data and all three trigger flags; counters, stored dice lists and
        /// drawDiceActionAmount other than zeroing the amount are left as they are.
        /// </summary>
        public void OnReset()
        {
            drawDiceActionAmount = 0;
            diceToRollList.Clear();
            SetOrreryBlessingTriggered(false);
            SetSagesCardBlessingTriggered(false);
            SetRerollTriggered(false);
            shufflingDice = false;
        }

        /// <summary>
        /// Full reset: runs the end-of-state cleanup and then zeroes the rolled and positioned
        /// counters.
        /// </summary>
        public void OnResetToStartRunState()
        {
            ResetVariablesEndState();
            ResetVariablesStartState();
        }

        private void ResetVariablesStartState()
        {
            dicesRolledCounter = 0;
            dicesPositionedCounter = 0;
        }
        /// <summary>
        /// Chooses one of four draw paths from the stored requests. Specific dice plus an amount
        /// run DrawDices, which puts the specific dice first and adds random ones; specific dice
        /// alone are spawned without touching the pool. With no specific dice, amount zero means
        /// the normal turn draw, including enemy and companion dice, and any other amount runs
        /// DrawDices with it. Example: DrawActionCast(2) alone gives DrawDices(2) and no enemy
        /// dice.
        /// </summary>
        public override void OnStartState()
        {
            var gameplayHandler = ReferenceSingleton<GameplayHandler>.Instance;
            // Time scale is set before the base start logic runs.
            gameplayHandler.SetTimeScaleSpeedBasedOnBattleSpeed();
            
            base.OnStartState();
            DebugExtensions.DebugLogIfVerbose($"DRAW DICE STATE: Start dicesRolledCounter {dicesRolledCounter}", verbose);
            
            ResetVariablesStartState();
            DebugExtensions.DebugLogIfVerbose($"DRAW DICE STATE: Start dicesRolledCounter {dicesRolledCounter}", verbose);
            
            if(drawSpecificDiceList.Count > 0)
            {
                if(drawDiceActionAmount > 0)
                {
                   ReferenceSingleton<CoroutineHandler>.Instance.Run(DrawDices(drawDiceActionAmount));
                }
                else
                {
                    SpawnPlayerDice(drawSpecificDiceList);
                }
            }
            else
            {
                if (drawDiceActionAmount == 0)
                {
                    // Draw count for the turn after omen modifiers are applied by
                    // playerDiceHolder.
                    int diceTotalAmount = playerDiceHolder.GetDrawDiceAmountWithOmensModifiers();
                    // On the draw turn with nothing to draw, the player boost is removed here.
                    if(TurnManager.Instance.CurrentTurn == TurnManager.Instance.DrawTurn && diceTotalAmount == 0)
                        BattleHandler.Instance.PlayerGameObject.GetComponent<PlayerEffects>().IsPlayerBoostActiveRemoveIt();
                    
                    ReferenceSingleton<CoroutineHandler>.Instance.Run(DrawDices(diceTotalAmount));
                    // Enemy and companion dice are added to diceToRollList after the player draw
                    // is started, so they share one batch and one completion check with the player
                    // dice.
                    SpawnEnemyDices();
                    RollCompanionDices();
                }
                else
                {
                    ReferenceSingleton<CoroutineHandler>.Instance.Run(DrawDices(drawDiceActionAmount));
                }
            }
        }

        /// <summary>
        /// The rolled counter is logged before cleanup; it is zeroed at the next OnStartState, not
        /// here.
        /// </summary>
        public override void OnEndState()
        {
            DebugExtensions.DebugLogIfVerbose($"DRAW DICE STATE: End dicesRolledCounter {dicesRolledCounter}", verbose);
            base.OnEndState();
            
            ResetVariablesEndState();
        }

        /// <summary>
        /// Clears every request so the next entry into the state starts from the normal turn draw
        /// unless a caller queues something new.
        /// </summary>
        private void ResetVariablesEndState()
        {
            drawDiceActionAmount = 0;
            // Draw count returns to its default, dropping any change made for this draw.
            playerDiceHolder.SetDefaultDrawDicesAmount();
            drawFromDiscard = false;
            drawSpecificDiceList.Clear();
            drawFromDiscardList.Clear();
            overrideDiceDrawList.Clear();
            playerDiceHolder.GetDrawDiceAmountWithOmensModifiers();
            diceToRollList.Clear();
            diceToPositionAmount = 0;
            shufflingDice = false;
        }

        /// <summary>
        /// Builds the list of dice to draw, takes them out of the pool (reshuffling the discard
        /// into it if the pool is short) and passes the list to SpawnPlayerDice.
        /// </summary>
        private IEnumerator DrawDices(int drawAmount)
        {
            if(drawAmount == 0)
                yield return null;
            
            List<Dice> tempDicePool = playerDicePool.GetAllDices().Duplicate();
            List<Dice> diceDrawList = new List<Dice>();
            
            if(drawSpecificDiceList.Count > 0 && drawFromDiscardList.Count > 0)
            {
                drawFromDiscardList.Add(false);
            }
            
            // Specific dice go first in the list, so the index-based discard flags in
            // SpawnPlayerDice match them.
            if(drawSpecificDiceList.Count > 0)
            {
                diceDrawList.AddRange(drawSpecificDiceList);
            }

            // An override replaces the whole list, including any specific dice added just above.
            if(overrideDiceDrawList.Count > 0)
            {
                diceDrawList = overrideDiceDrawList;
            }
            else
            {
                // With the Singularity Sextant omen active, dice of riskyDiceTier are taken first.
                // Example: 2 such dice and drawAmount 5 take both, remove them from the candidates
                // and pick 3 more at random; 5 and 5 take all five; 7 and 5 pick 5 of the 7.
                if (miscOmensHandler.IsSingularitySextantActiveActivateAction())
                {
                    // Check if there are enough dices on the desired tier list to draw if not draw dice from temp dice pool
                    List<Dice> riskyTierDice = playerDicePool.GetAllDiceFromSpecificTier(riskyDiceTier).Duplicate();
                    int riskyTierDiceAmount = riskyTierDice.Count;
                    if (riskyTierDiceAmount - drawAmount < 0)
                    {
                        diceDrawList.AddRange(riskyTierDice);
                        tempDicePool.RemoveAll(dice => riskyTierDice.Contains(dice));
                        diceDrawList.AddRange(tempDicePool.PickRandom(drawAmount - riskyTierDiceAmount));
                    }
                    else if (riskyTierDiceAmount - drawAmount == 0)
                    {
                        diceDrawList.AddRange(riskyTierDice);
                    }
                    else
                    {
                        diceDrawList.AddRange(riskyTierDice.PickRandom(drawAmount).Duplicate());
                    }
                }
                else
                {
                    diceDrawList.AddRange(tempDicePool.PickRandom(drawAmount).Duplicate());
                }
            }
            
            // Check if the pool has enough dices to draw if not shuffle the discard
            int dicesLeftOnPlayerPool = playerDicePool.GetDicesAmount();

            if (dicesLeftOnPlayerPool < drawAmount)
            {
                int dicesLeftOnDiscard = playerDiscard.GetDicesAmount();
                // The reroll amount grows by what can actually be drawn: draw 5 with 2 in the pool
                // and 1 in the discard adds 3.
                IncreaseDiceToRerollAmountIntReference(Mathf.Min(drawAmount, dicesLeftOnPlayerPool + dicesLeftOnDiscard));
                
                DebugExtensions.DebugLogIfVerbose("DRAW DICE STATE: Not enough dices on dice pool. Drawing dice pool leftovers and reshuffling discarded dices", verbose);
                // The pool is emptied outright because every dice left in it counts as drawn, as
                // the comment below explains.
                playerDicePool.ClearAllDices();

                // Setting the flag across the yield stops OnRollingDiceEnded from completing a
                // batch while the reshuffle is running.
                shufflingDice = true;
                yield return reshuffleDiscardedDicesHandler.ReshuffleDices();
                shufflingDice = false;

                // dicesLeftOnPlayerPool is the old pool's leftover count, so it is how many dice
                // were already taken before the reshuffle. Example: draw 5 with 2 left means 3 are
                // picked from the reshuffled pool.
                int dicesMovedToNewPool = dicesLeftOnPlayerPool;

                // After the reshuffle the pool holds the dice moved in from the discard, so the
                // remaining picks come from them and are decreased one by one.
                tempDicePool = playerDicePool.GetAllDices();
                List<Dice> dicesToMove = tempDicePool.PickRandom(drawAmount - dicesMovedToNewPool);
                for (int i = 0; i < dicesToMove.Count; i++)
                {
                    playerDicePool.DecreaseDiceAmount(dicesToMove[i], 1);
                }
                diceDrawList.AddRange(dicesToMove);
            }
            else
            {
                DebugExtensions.DebugLogIfVerbose("DRAW DICE STATE: Theres enough dices on dice pool. Drawing from dice pool.", verbose);
                
                // Enough dice: the reroll amount grows by the full list size, and below each
                // random dice is taken out of the pool.
                IncreaseDiceToRerollAmountIntReference(diceDrawList.Count);
                for (int i = 0; i < diceDrawList.Count; i++)
                {
                    //Check if the dice its coming from the instantiated dices list and if not decrease it from the dice pool
                    if(drawSpecificDiceList.Count > 0 && i < drawSpecificDiceList.Count)
                    {
                        
                    }
                    else
                    {
                        playerDicePool.DecreaseDiceAmount(diceDrawList[i], 1);
                    }
                    
                }
            }


            // Runs in both branches once the list is final; on the reshuffle path this happens
            // after the reshuffle coroutine has finished.
            SpawnPlayerDice(diceDrawList);
        }

        /// <summary>
        /// Adds to the reroll amount only during a plain reroll; Orrery and Sage's Card draws leave
        /// it unchanged.
        /// </summary>
        private void IncreaseDiceToRerollAmountIntReference(int diceAmount)
        {
            if (rerollTriggered && !orreryBlessingTriggered && !sagesCardBlessingTriggered)
            {
                rerollAction.DiceToRerollAmountIntReference.ChangeAmount(diceAmount);
            }
        }

        /// <summary>
        /// Turns each listed Dice into a rolling 3D instance. Each dice is copied, moved to its
        /// spawn point, changed by the active status effects in a fixed order, registered in hand
        /// and set up to roll; effects that work on a limited number of dice are counted down per
        /// dice and charged to the player afterwards. RollDice runs once at the end for the whole
        /// list.
        /// </summary>
        private void SpawnPlayerDice(List<Dice> diceDrawList)
        {
            DebugExtensions.DebugLogIfVerbose($"DRAW DICE STATE: Player diceDrawList.Count {diceDrawList.Count}", verbose);
            
            //Check for player dazed and player superpositioned
            PlayerEffects playerEffects = playerGameObjectReference.value.GetComponent<PlayerEffects>();
            
            // Limited effects give the number of dice they may change; for example Dazed at 2 with
            // three eligible dice changes the first two and leaves the third.
            int playerDazedAmount = playerEffects.IsPlayerDazedGetAmount();
            int playerDazedPicked = 0;
            
            bool playerDisorienteded = playerEffects.IsDisoriented();
            
            int playerSuperpositionedDicesAmount = playerEffects.IsPlayerSuperpositionedEffectGetAmount();
            int playerSuperpositionedDicesPicked = 0;
            
            int corruptedConvertAmount = playerEffects.IsPlayerCorruptedConvertGetAmount();
            int corruptedConvertPicked = 0;

            int currentCorruptedConvertAmount =
                currentCorruptedAnimals.IsAnyWithEnemyDuskyConversionGetAmount();
            
            int corruptedKnowledgeAmount = playerEffects.IsPlayerCorruptedKnowledgeGetAmount();
            int corruptedKnowledgePicked = 0;

            // Omens see the drawn list before any copy or status change is made.
            miscOmensHandler.ActivateOnStatusDiceDrawnOmens(diceDrawList);
            
            for (int i = 0; i < diceDrawList.Count; i++)
            {
                // Duplicate dice so modification doenst change origial scriptable
                Dice itemDrawn = diceDrawList[i].InstantiateScriptableObjectTryingToCopyDiceFacesModded();
                GameObject diceInstance = ReferenceSingleton<PoolHandler>.Instance.GetObject(diceInstance3DPrefab.name, dice3DSpawnPosition.value.position);
                
                #region Dice Status Effects

                // A flag list takes precedence; otherwise the single discard flag moves only the
                // first drawSpecificDiceList.Count dice, which are the specific ones placed at the
                // front of the list.
                if (drawFromDiscardList.Count > 0)
                {
                    if (i < drawFromDiscardList.Count && drawFromDiscardList[i])
                    {
                        diceInstance.transform.position = dice3DDiscardSpawnPosition.value.position;
                    }
                }
                else if (drawFromDiscard && drawSpecificDiceList.Count > 0)
                {
                    if (i < drawSpecificDiceList.Count)
                    {
                        diceInstance.transform.position = dice3DDiscardSpawnPosition.value.position;
                    }
                }

                //Remove any chaotic lock effect
                int chaoticFaceIndex = -1;
                // Finds the first face whose action is a ChaoticAction that is not also an
                // InvokeAction.
                for (int j = 0; j < itemDrawn.GetDiceFaces().Length; j++)
                {
                    var diceFace = itemDrawn.GetDiceFaces()[j];
                    
                    if (diceFace.BattleAction is ChaoticAction && diceFace.BattleAction is not InvokeAction)
                    {
                        chaoticFaceIndex = j;
                        break;
                    }
                }

                if (chaoticFaceIndex > -1)
                {
                    // Faces come from a random dice given by the chaotic action, then each face of
                    // the drawn dice that is neither invoke nor chaotic is put back at its index.
                    // Example: faces Attack, Chaotic, Purify with random faces A, B, C become
                    // Attack, B, Purify.
                    var dice = (itemDrawn.GetDiceFaces()[chaoticFaceIndex].BattleAction as ChaoticAction)
                        .GetRandomDice().CopyDiceFacesAsNewInstances();

                    for (int j = 0; j < dice.Length; j++)
                    {
                        var diceFace = itemDrawn.GetDiceFaces()[j];
                        if (diceFace.BattleAction is not InvokeAction && diceFace.BattleAction is not ChaoticAction)
                        {
                            dice[j] = diceFace;
                        }
                    }

                    itemDrawn.SetDiceFaces(dice);
                }

                // Corrupted convert changes only dice with a purify action, one stack per changed
                // dice.
                if (corruptedConvertAmount > 0 && DiceHavePurifyAction(itemDrawn))
                {
                    itemDrawn = playerEffectsList.CorruptedConvertEffect.ConvertCorruptPurifyIntoOppositeAction(itemDrawn);
                    corruptedConvertAmount--;
                    corruptedConvertPicked++;
                }

                // Computed once here, after corrupted convert; the Dusky Conversion and
                // Superpositioned checks below both use this value even if Dazed or Corrupted
                // Knowledge changed the dice in between.
                bool havePurifyCorruptAction = DiceHavePurifyCorruptAction(itemDrawn);

                // Dusky Conversion from enemies applies only on the draw turn; its count is
                // lowered locally per changed dice and nothing is charged back afterwards.
                if (TurnManager.Instance.CurrentTurn == TurnManager.Instance.DrawTurn && currentCorruptedConvertAmount > 0 &&
                    havePurifyCorruptAction)
                {
                    currentCorruptedConvertAmount--;
                    itemDrawn = corruptedAnimalEffectsList.DuskyConversion
                        .ConvertCorruptPurifyIntoOppositeAction(itemDrawn);
                }
                
                // Dazed turns a purify or corrupt action that is not already random into a random
                // one.
                if (playerDazedAmount > 0 && playerEffectsList.DazedEffect.DiceHavePurifyCorruptNotRandomAction(itemDrawn))
                {
                    itemDrawn = playerEffectsList.DazedEffect.TransformIntoRandomPurifyCorruptAction(itemDrawn);
                    playerDazedAmount--;
                    playerDazedPicked++;
                }

                if (corruptedKnowledgeAmount > 0 && playerEffectsList.CorruptedKnowledgeEffect.DiceHaveCorruptNotAreaCorruptAction(itemDrawn))
                {
                    itemDrawn = playerEffectsList.CorruptedKnowledgeEffect.TransformIntoAreaCorruptAction(itemDrawn);
                    corruptedKnowledgeAmount--;
                    corruptedKnowledgePicked++;
                }

                // Disoriented has no count, so it randomizes the value of every dice drawn.
                if (playerDisorienteded)
                {
                    itemDrawn = effectsList.DisorientedEffect.RandomizeValue(itemDrawn);
                }
                
                if (playerSuperpositionedDicesAmount > 0 && havePurifyCorruptAction)
                {
                    itemDrawn = playerEffectsList.SuperpositionedEffect.ConvertCorruptPurifyIntoConfuseAction(itemDrawn);
                    playerSuperpositionedDicesAmount--;
                    playerSuperpositionedDicesPicked++;
                }

                // Action value modifiers are applied last, after every face change above.
                itemDrawn.ToggleActionValueModifier(playerDiceHolder.ActionValueModifiers);
                #endregion

                // The fly-in only happens on the normal draw-turn draw; RollDice checks the same
                // condition to choose its delayed roll.
                if (drawDiceActionAmount == 0 && drawSpecificDiceList.Count == 0  && TurnManager.Instance.CurrentTurn == TurnManager.Instance.DrawTurn)
                {
                    //MOVE DICE 3D
                    Vector3 startPosition = diceInstance.transform.position;
                    // Centres the row and spaces it by draw size. Example with
                    // DefaultDrawDicesAmount 5: drawing 5 gives no left shift and spacing of one
                    // adjustment per dice; drawing 10 shifts one unit left and halves the spacing.
                    Vector3 targetPosition =
                        dice3DOrderPosition.value.position +
                        UnityEngine.Vector3.left * ((float)diceDrawList.Count / playerDiceHolder.DefaultDrawDicesAmount - 1) +
                        ((playerDiceHolder.DefaultDrawDicesAmount / (float)diceDrawList.Count) *
                         dice3DOrderPositionAdjustment * UnityEngine.Vector3.right * i) +
                        UnityEngine.Vector3.forward * diceRollingZPosition.Value;

                    // The callback's second value drives the straight-line lerp, while the first
                    // is fed to diceCurveAnimationCurve to lift the dice into an arc.
                    ReferenceSingleton<CoroutineHandler>.Instance.Run(CoroutineUtility.CurveRoutine(diceMovingDuration,
                        diceMovingCurve, (t, v) =>
                        {
                            diceInstance.transform.position = UnityEngine.Vector3.Lerp(startPosition, targetPosition, v) +
                                                              UnityEngine.Vector3.up * (diceCurveHeight *
                                                                                        diceCurveAnimationCurve.Evaluate(
                                                                                            t));
                        }));
                }
                DiceInstance diceInstanceComp = diceInstance.GetComponentInChildren<DiceInstance>();
                
                ReferenceSingleton<PlayerDiceManager>.Instance.AddDiceInstanceToHand(diceInstanceComp, itemDrawn);
                
                diceToRollList.Add(diceInstanceComp);
                DebugExtensions.DebugLogIfVerbose($"DRAW DICE STATE: Player dicesToBeRolledAmount {diceToRollList.Count}", verbose);

                // Routes the end of this dice's roll: a plain reroll reports to rerollAction,
                // every other draw to OnRollingDiceEnded.
                System.Action diceStoppedAction = () =>
                {
                    if (rerollTriggered && !orreryBlessingTriggered && !sagesCardBlessingTriggered)
                    {
                        rerollAction.OnRerollActionEnded();
                    }
                    else
                    {
                        OnRollingDiceEnded();
                    }
                };

                // The unmodified listed dice is kept as the original, while the copy with status
                // changes is what rolls.
                diceInstanceComp.SetOriginalDice(diceDrawList[i]);
                
                diceInstanceComp.Initialize(itemDrawn, actionInstanceData, playerGameObjectReference.value, DiceOwnerEnum.PLAYER);
                diceInstanceComp.SetupDiceToRoll(diceStoppedAction);
                DebugExtensions.DebugLogIfVerbose("DRAW DICE STATE: Spawning " + diceInstance.name, verbose);
            }

            // Each limited effect is lowered by the number of dice it actually changed.
            if (playerDazedPicked > 0)
                playerEffects.IsPlayerDazedDecreaseEffect(playerDazedPicked);

            if (playerSuperpositionedDicesPicked > 0)
                playerEffects.IsPlayerSuperpositionedEffectDecreaseEffect(playerSuperpositionedDicesPicked);

            if (corruptedConvertPicked > 0)
                playerEffects.IsPlayerCorruptedConvertDecreaseEffect(corruptedConvertPicked);

            if (corruptedKnowledgePicked > 0)
                playerEffects.IsPlayerCorruptedKnowledgeDecreaseEffect(corruptedKnowledgePicked);
            
            RollDice();
        }
        
        /// <summary>
        /// True when any face has a purify or corrupt action as its main action, or as its second
        /// action when that is enabled.
        /// </summary>
        private bool DiceHavePurifyCorruptAction(Dice dice)
        {
            for (int i = 0; i < dice.GetDiceFaces().Length; i++)
            {
                BattleAction baseAction = dice.GetDiceFaces()[i].BattleAction;
                if (baseAction is PurifyAction || baseAction is CorruptAction)
                {
                    return true;
                }
                
                if (dice.GetDiceFaces()[i].EnableSecondAction)
                {
                    BattleAction secondSideAction = dice.GetDiceFaces()[i].SecondBattleAction;
                    if (secondSideAction is PurifyAction || secondSideAction is CorruptAction)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Same face check as DiceHavePurifyCorruptAction but for purify only; it decides which
        /// dice corrupted convert may change.
        /// </summary>
        private bool DiceHavePurifyAction(Dice dice)
        {
            for (int i = 0; i < dice.GetDiceFaces().Length; i++)
            {
                if (dice.GetDiceFaces()[i].BattleAction is PurifyAction)
                {
                    return true;
                }
                
                if (dice.GetDiceFaces()[i].EnableSecondAction)
                {
                    if (dice.GetDiceFaces()[i].SecondBattleAction is PurifyAction)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private bool DiceHaveCorruptAction(Dice dice)
        {
            for (int i = 0; i < dice.GetDiceFaces().Length; i++)
            {
                if (dice.GetDiceFaces()[i].BattleAction is CorruptAction)
                {
                    return true;
                }
                
                if (dice.GetDiceFaces()[i].EnableSecondAction)
                {
                    if (dice.GetDiceFaces()[i].SecondBattleAction is CorruptAction)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
        /// <summary>
        /// Starts the rolls and schedules the gravity change. The normal draw-turn draw plays the
        /// draw sound and rolls every dice in diceToRollList after the fly-in plus
        /// delayBeforeRolling, so dice added to the list before then, such as enemy and companion
        /// dice, roll too. Other draws roll at once, or two frames later for Orrery and Sage's Card
        /// draws.
        /// </summary>
        private void RollDice()
        {
            if(drawDiceActionAmount == 0 && drawSpecificDiceList.Count == 0  && TurnManager.Instance.CurrentTurn == TurnManager.Instance.DrawTurn)
            {
                SFXHandler.Instance.PlaySFX(uiDiceDrawingToHandSFX);
                
                InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance, diceMovingDuration + delayBeforeRolling, () =>
                {
                    for (int i = 0; i < diceToRollList.Count; i++)
                    {
                        diceToRollList[i].DiceRolling.RollDice();
                    }
                    
                    OnRollDices.Raise();
                });
            }
            else
            {
                UnityAction rollDiceAction = () =>
                {
                    for (int i = 0; i < diceToRollList.Count; i++)
                    {
                        // Dice already rolling or finished from an earlier draw in this batch are
                        // not rolled again.
                        if(diceToRollList[i].DiceState != DiceState.Rolling && diceToRollList[i].DiceState != DiceState.FinishedRolling)
                        {
                            diceToRollList[i].DiceRolling.RollDice();
                        }
                    }
                    
                    OnRollDices.Raise();
                };

                if (orreryBlessingTriggered || sagesCardBlessingTriggered)
                {
                    InvokeAlternatives.InvokeAfterMultipleFrames(ReferenceSingleton<CoroutineHandler>.Instance, 2, () =>
                    {
                        rollDiceAction.Invoke();
                    });
                }
                else
                {
                    rollDiceAction.Invoke();
                }
            }

            //Increase gravity towards the screen after a few seconds
            InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance, timeToIncreaseGravityFloatReference.Value, () =>
            {
                if(!shufflingDice)
                    Physics.gravity = new UnityEngine.Vector3(0,0,zGravityFloatReference.Value);
            });
            DebugExtensions.DebugLogIfVerbose("DRAW DICE STATE: Started rolling all dices", verbose);
        }

        /// <summary>
        /// Spawns dice only for active enemies that have any, and adds their instances to the
        /// batch; the callback given to Spawn3DDice reports to OnRollingDiceEnded.
        /// </summary>
        private void SpawnEnemyDices()
        {
            for (int i = 0; i < currentCorruptedAnimals.activeCorruptedAnimals.Count; i++)
            {
                CorruptedAnimalActivation currentCorruptedAnimal = currentCorruptedAnimals.activeCorruptedAnimals[i].GetComponent<CorruptedAnimalActivation>();
                if(currentCorruptedAnimal.GetDiceAmount() > 0)
                {
                    currentCorruptedAnimal.Spawn3DDice(() =>
                    {
                        OnRollingDiceEnded();
                    });

                    List<DiceInstance> diceEnemiesInstanceToRoll = currentCorruptedAnimal.GetDiceInstancesToRoll();

                    diceToRollList.AddRange(diceEnemiesInstanceToRoll);
                }
            }
            DebugExtensions.DebugLogIfVerbose($"DRAW DICE STATE: Enemy dicesToBeRolledAmount {diceToRollList.Count}", verbose);

        }
        /// <summary>
        /// Unlike enemies, every active companion is asked to spawn dice, with no amount check, and
        /// its instances join the batch.
        /// </summary>
        private void RollCompanionDices()
        {
            for (int i = 0; i < currentCompanions.ActiveCompanions.Count; i++)
            {
                CompanionAbility currentCompanion = currentCompanions.ActiveCompanions[i].GetComponent<CompanionAbility>();
                currentCompanion.Spawn3DDice(() =>
                {
                    OnRollingDiceEnded();
                });

                List<DiceInstance> diceCompanionsInstanceToRoll = currentCompanion.GetDiceInstancesToRoll();

                diceToRollList.AddRange(diceCompanionsInstanceToRoll);
            }
            
            DebugExtensions.DebugLogIfVerbose($"DRAW DICE STATE: Companion dicesToBeRolledAmount {diceToRollList.Count}", verbose);

        }
        /// <summary>
        /// Counts one stopped roll. Example: 5 player dice and 2 enemy dice make a batch of 7, and
        /// the seventh report completes it, unless a reshuffle is still running. Completion starts
        /// hand positioning, plays the enemy and companion animations, resets gravity and empties
        /// the batch.
        /// </summary>
        public void OnRollingDiceEnded()
        {
            dicesRolledCounter++;

            DebugExtensions.DebugLogIfVerbose($"DRAW DICE STATE: dicesRolledCounter = {dicesRolledCounter}/ dicesToBeRolledAmount = {diceToRollList.Count}", verbose);

            // Every stopped roll adds one to the number of positioning reports AfterDicePositioned
            // waits for.
            diceToPositionAmount++;

            if (dicesRolledCounter >= diceToRollList.Count && !shufflingDice)
            {   
                dicesRolledCounter = 0;
                DebugExtensions.DebugLogIfVerbose($"DRAW DICE STATE: dicesRolledCounter {dicesRolledCounter}", verbose);

                // Player dice are laid out in hand, and the callback counts toward positioning.
                ReferenceSingleton<PlayerDiceManager>.Instance.UpdateDiceInHandPosition(() =>
                {
                    AfterDicePositioned();
                });

                // Runs before the Clear below because it walks diceToRollList to find the enemy
                // and companion dice.
                FinishedRollingDiceEnemiesAndCompanions();

                Physics.gravity = new UnityEngine.Vector3(0, 0, 9.81f);

                diceToRollList.Clear();
                DebugExtensions.DebugLogIfVerbose("DRAW DICE STATE: Ended rolling all dices", verbose);
            }
        }

        /// <summary>
        /// Starts the after-draw animation of every non-player dice in the finished batch; each one
        /// calls AfterDicePositioned when done.
        /// </summary>
        private void FinishedRollingDiceEnemiesAndCompanions()
        {
            for (int i = 0; i < diceToRollList.Count; i++)
            {
                DiceInstance diceInstance = diceToRollList[i];
                if(diceInstance.DiceOwnerEnum != DiceOwnerEnum.PLAYER)
                {
                    diceInstance.PlayAnimationAfterDiceDrawCompanionsAndEnemies(()=>
                    {
                        AfterDicePositioned();
                    });
                }
            }
        }

        /// <summary>
        /// Counts one positioning report and, once the count reaches diceToPositionAmount with no
        /// tracked dice rolling, leaves the draw phase. On a normal draw-turn draw with dice in
        /// hand, an active enemy and Bottled Aurora active, the omen fires instead and the state is
        /// left later through BottledAuroraCanceled or by the omen.
        /// </summary>
        private void AfterDicePositioned()
        {
            dicesPositionedCounter++;
            
            DebugExtensions.DebugLogIfVerbose($"DRAW DICE STATE: dicesPositionedCounter = {dicesPositionedCounter}/ diceToPositionAmount = {diceToPositionAmount}", verbose);

            if (dicesPositionedCounter >= diceToPositionAmount && !IsAnyDiceRolling())
            {
                diceToPositionAmount = 0;
                DebugExtensions.DebugLogIfVerbose($"DRAW DICE STATE: dicesPositionedCounter {dicesPositionedCounter}", verbose);
                
                if (drawDiceActionAmount == 0 && drawSpecificDiceList.Count == 0 &&  TurnManager.Instance.CurrentTurn == TurnManager.Instance.DrawTurn && playerDiceHolder.handDices.Count > 0 &&
                    currentCorruptedAnimals.IsAnyEnemyActive() && miscOmensHandler.IsBottledAuroraActive())
                {
                    // While the actions queue is the current state, the omen is queued to run
                    // after the current action instead of firing now.
                    if (ReferenceSingleton<GameStateManager>.Instance.CurrentState == ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState)
                    {
                        (ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState as ActionsQueueState).EnqueueAfterAction(WaitBeforeBottledAurora());
                    }
                    else
                    {
                        miscOmensHandler.ActivateBottledAuroraOmen();
                    }
                }
                else
                {
                    // On the draw turn an Orrery draw removes the player boost before leaving.
                    if (orreryBlessingTriggered && TurnManager.Instance.CurrentTurn == TurnManager.Instance.DrawTurn)
                    {
                        BattleHandler.Instance.PlayerGameObject.GetComponent<PlayerEffects>().IsPlayerBoostActiveRemoveIt();
                    }
  
                    AfterDicePositionedOrAfterBottledAuroraCanceled();

                    // Blessing flags are cleared after the exit call, since
                    // AfterDicePositionedOrAfterBottledAuroraCanceled does not read them.
                    if (orreryBlessingTriggered)
                    {
                        ResetOrreryBlessingTriggered();
                    }

                    if (sagesCardBlessingTriggered)
                    {
                        ResetSagesCardBlessingTriggered();
                    }
                }
                
                
            }
        }

        /// <summary>
        /// Other way out when Bottled Aurora is cancelled: leaves the draw phase and removes the
        /// player boost.
        /// </summary>
        public void BottledAuroraCanceled()
        {
            AfterDicePositionedOrAfterBottledAuroraCanceled();
            BattleHandler.Instance.PlayerGameObject.GetComponent<PlayerEffects>().IsPlayerBoostActiveRemoveIt();
        }
        /// <summary>
        /// Releases the action queue and picks the next state: pending or running actions go to the
        /// actions queue, the player turn goes to choosing an action, and any other turn starts the
        /// next turn.
        /// </summary>
        private void AfterDicePositionedOrAfterBottledAuroraCanceled()
        {
            DebugExtensions.DebugLogIfVerbose($"DRAW DICE STATE: AfterDicePositionedOrAfterBottledAuroraCanceled", verbose);

            var gameStateManager = ReferenceSingleton<GameStateManager>.Instance;
            // The lock is released before the queue check so the actions queue state can run what
            // is waiting.
            gameStateManager.SetActionQueueLock(false);
            
            if (gameStateManager.ActionsQueueState.IsAnyActionOnQueuesOrAnyActionsExecuting())
            {
                gameStateManager.SetActionsQueueState();
                return;
            }

            if (TurnManager.Instance.CurrentTurn == TurnManager.Instance.PlayerTurn)
            {
                gameStateManager.SetChooseActionState();
            }
            else
            {
                TurnManager.Instance.StartNextTurn();
            }
        }

        /// <summary>
        /// Also clears the reroll flag, so the next draw is not treated as a reroll.
        /// </summary>
        public void ResetOrreryBlessingTriggered()
        {
            SetOrreryBlessingTriggered(false);
            SetRerollTriggered(false);
        }
        public void ResetSagesCardBlessingTriggered()
        {
            SetSagesCardBlessingTriggered(false);
            SetRerollTriggered(false);
        }

        /// <summary>
        /// Waits for the end of the frame and fires the omen only if an enemy is still active by
        /// then.
        /// </summary>
        private IEnumerator WaitBeforeBottledAurora()
        {
            yield return new WaitForEndOfFrame();
            if (currentCorruptedAnimals.IsAnyEnemyActive())
            {
                miscOmensHandler.ActivateBottledAuroraOmen();
            }
        }
    }
}
