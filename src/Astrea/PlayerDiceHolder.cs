/*
 * Keeps the player's battle dice state as a shared asset: the hand lists, per-battle and per-turn
 * counters, the draw amount, the action value modifiers and per-die reroll tracking for the
 * denying destiny achievement. InitializeBattle, also reached through OnReset, restores the
 * default draw amount and zeroes battle counters, and RestartEffectsPerTurnCounters zeroes turn
 * counters. The counting queries choose their source from the game state: in the reward or map
 * state they read the whole dice pool, and in any other state they read the draw pool, the discard
 * and HandDicePreview. Modifier toggling and the must-use checks work on handDices instead, so the
 * two hand lists serve different callers.
 */
using Astrea.BattleActions;
using GalreNia.Events;
using NaughtyAttributes;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(menuName = "Data/Battle/Holders/Player Dice Holder")]
    public class PlayerDiceHolder : ScriptableObject
    {
        /// <summary>
        /// The current character in this data supplies the base draw amount that
        /// SetDefaultDrawDicesAmount copies into drawDicesAmount.
        /// </summary>
        [Header("Draw Dices Amount Default")][SerializeField] private PlayerData playerData;

        /// <summary>
        /// Outside battle the queries count dicePool. Inside battle they count drawPool and
        /// discard.
        /// </summary>
        [Header("Player Dice Pools")]
        [SerializeField] private PlayerDiceInventoryData dicePool;
        [SerializeField] private PlayerDiceInventoryData drawPool;
        [SerializeField] private PlayerDiceInventoryData discard;
        [Header("Omens")]
        [SerializeField] private StartBattleStartEndTurnOmensHandler startBattleStartEndTurnOmensHandler;

        [Header("Events")]
        [SerializeField] StringEvent OnUpdateDrawAmountText;

        [Header("Enemies")]
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;

        [Header("Companions")]
        [SerializeField] private CurrentCompanions currentCompanions;

        [Header("Achievement")]
        [SerializeField] private AchievementData denyingDestinyAchievementData;

        [Header("Debug")]
        [SerializeField] bool verbose;

        /// <summary>
        /// handDices holds live instances used by modifier toggling and hand checks, while
        /// HandDicePreview holds plain Dice counted by the name, tier and action queries; nothing
        /// here keeps the two in step, though InitializeBattle clears both.
        /// </summary>
        public List<DiceInstance> handDices = new();
        public List<Dice> HandDicePreview = new();
        /// <summary>
        /// TogglePlayerActionValueModifier keeps at most one entry per BattleActionInteractionEnum.
        /// </summary>
        private List<ActionValueModifier> actionValueModifiers = new List<ActionValueModifier>();
        
        /// <summary>
        /// The base amount and the modifier are kept apart so SetDefaultDrawDicesAmount can reset
        /// both, while omens, enemies and companions are added only when the total is computed.
        /// </summary>
        [ShowNonSerializedField] private int drawDicesAmount;
        [ShowNonSerializedField] private int drawDicesAmountModifier;

        /// <summary>
        /// Twelve of these counters are zeroed per battle in InitializeBattle. ApianSkyFall,
        /// OrbsMoved, GoddessVerdict, DiceUsed, VirtuesUsed and AstriumActivated are zeroed per
        /// turn in RestartEffectsPerTurnCounters.
        /// </summary>
        [NonSerialized] public int EnhancedDiceAmount;
        [NonSerialized] public int ConvertedDiceAmount;
        [NonSerialized] public int CorruptedTimesAmount;
        [NonSerialized] public int VirtuesUsedAmount;
        [NonSerialized] public int RearmedSentinelAmount;
        [NonSerialized] public int RepairedSentinelAmount;
        [NonSerialized] public int BrokenSentinelAmount;
        [NonSerialized] public int RecycledSentinelAmount;
        [NonSerialized] public int ApianSkyFallAmount;
        [NonSerialized] public int DodgeInARowAmount;
        [NonSerialized] public int OrbsMovedAmount;
        [NonSerialized] public int GoddessVerdictAmount;
        [NonSerialized] public int AstriumActivatedAmount;
        [NonSerialized] public int CosmicOrbCastedAmount;
        [NonSerialized] public int OrbsMovedWholeBattleAmount;
        [NonSerialized] public int RerolledDiceAmount;
        [NonSerialized] public int ShuffledPoolAmount;
        [NonSerialized] public int DiceUsedAmount;
        /// <summary>
        /// One entry per rerolled instance with its reroll count, cleared each turn while the
        /// achievement is still locked.
        /// </summary>
        [NonSerialized] public List<RerolledDiceInstance> RerolledDiceInstances = new();

        /// <summary>
        /// Read through playerData on every access, so a change of character takes effect at the
        /// next SetDefaultDrawDicesAmount.
        /// </summary>
        public int DefaultDrawDicesAmount => playerData.CurrentCharacter.DefaultDrawDiceAmount;
        public List<ActionValueModifier> ActionValueModifiers => actionValueModifiers;
        public int RearmedAndRepairedSentinelAmount => RearmedSentinelAmount + RepairedSentinelAmount;

        public void AddReroledDiceAmount(int amount)
        {
            RerolledDiceAmount += amount;
        }

        public void AddEnhancedDiceAmount(int amount)
        {
            EnhancedDiceAmount += amount;
        }

        public void AddConvertedDiceAmount(int amount)
        {
            ConvertedDiceAmount += amount;
        }

        public void AddDiceInstanceToHand(DiceInstance instance)
        {
            handDices.Add(instance);
        }

        public void RemoveDiceFromHand(DiceInstance instance)
        {
            handDices.Remove(instance);
        }

        public void OnReset()
        {
            InitializeBattle();
        }

        /// <summary>
        /// Resets the draw amount and its modifier, clears modifiers and both hand lists, then
        /// zeroes the per-battle counters. Turn counters and RerolledDiceInstances are left to
        /// RestartEffectsPerTurnCounters. The link empower refresh needs the BattleHandler
        /// singleton and its player object to exist.
        /// </summary>
        public void InitializeBattle()
        {
            SetDefaultDrawDicesAmount();
            actionValueModifiers.Clear();
            UpdateLinkEmpower();
            handDices.Clear();
            HandDicePreview.Clear();
            EnhancedDiceAmount = 0;
            ConvertedDiceAmount  = 0;
            RearmedSentinelAmount = 0;
            RepairedSentinelAmount = 0;
            BrokenSentinelAmount = 0;
            RecycledSentinelAmount = 0;
            CorruptedTimesAmount = 0;
            RerolledDiceAmount = 0;
            ShuffledPoolAmount = 0;
            DodgeInARowAmount = 0;
            OrbsMovedWholeBattleAmount = 0;
            CosmicOrbCastedAmount = 0;
        }

        /// <summary>
        /// Reroll tracking is cleared only while the achievement is locked, so reroll counts build
        /// up within one turn only. After unlocking the list is no longer filled, because the
        /// reroll methods return early.
        /// </summary>
        public void RestartEffectsPerTurnCounters()
        {
            ApianSkyFallAmount = 0;
            OrbsMovedAmount = 0;
            GoddessVerdictAmount = 0;
            DiceUsedAmount = 0;
            if (!denyingDestinyAchievementData.IsUnlocked())
            {
                RerolledDiceInstances.Clear();
            }
            VirtuesUsedAmount = 0;
            AstriumActivatedAmount = 0;
        }

        private void UpdateLinkEmpower()
        {
            // Looks up PlayerEffects on the player object on every call.
            ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<PlayerEffects>().UpdateLinkEmpower();
        }

        /// <summary>
        /// Additive, so repeated calls stack until SetDefaultDrawDicesAmount sets it back to zero.
        /// </summary>
        public void ModifyDrawDicesAmountModifier(int amount)
        {
            drawDicesAmountModifier += amount;
        }

        /// <summary>
        /// Sums omen bonus dice, the stored modifier, minus one per active corrupted animal with a
        /// paralyzing aura, plus each companion's boost link amount, then adds the base and clamps
        /// at zero. Example: base 5, omens 1, modifier 0, two paralyzing auras, one companion
        /// giving 1 gives 5 + 1 - 2 + 1 = 5. Every call also raises the draw text event.
        /// </summary>
        public int GetDrawDiceAmountWithOmensModifiers()
        {
            int totalAdditionalDice = 0;
            totalAdditionalDice += startBattleStartEndTurnOmensHandler.GetDrawAdditionalDieAmountOmens();
            totalAdditionalDice += drawDicesAmountModifier;

            for (int i = 0; i < currentCorruptedAnimals.activeCorruptedAnimals.Count; i++)
            {
                // Stops at the first null slot, so animals after a gap are not counted.
                if (currentCorruptedAnimals.activeCorruptedAnimals[i] == null)
                    break;
                if (currentCorruptedAnimals.activeCorruptedAnimals[i].GetComponent<CorruptedAnimalEffects>().IsParalyzingAuraActive())
                {
                    totalAdditionalDice--;
                }
            }

            for (int i = 0; i < currentCompanions.ActiveCompanions.Count; i++)
            {
                if (currentCompanions.ActiveCompanions[i] == null)
                    break;
                // A companion without an active boost link is expected to return zero here, since
                // the value is added unconditionally.
                int companionDiceAmount = currentCompanions.ActiveCompanions[i].GetComponent<CompanionEffects>().IsBoostLinkEffectActiveGetAmount();
                totalAdditionalDice += companionDiceAmount;
            }

            // The total is clamped first, so the text is never below "+0".
            OnUpdateDrawAmountText.Raise("+" + Mathf.Max(totalAdditionalDice + drawDicesAmount, 0).ToString());
            return Mathf.Max(totalAdditionalDice + drawDicesAmount, 0);
        }

        /// <summary>
        /// Returns the same value and raises the same text event as
        /// GetDrawDiceAmountWithOmensModifiers.
        /// </summary>
        public int GetDrawDicesAmountWithModifiersForDescription()
        {
            return GetDrawDiceAmountWithOmensModifiers();
        }

        /// <summary>
        /// Counts the whole pool regardless of game state.
        /// </summary>
        public int GetTotalDiceAmount()
        {
            return dicePool.GetDicesAmount();
        }

        public void SetDefaultDrawDicesAmount()
        {
            drawDicesAmount = DefaultDrawDicesAmount;
            drawDicesAmountModifier = 0;

        }
        /// <summary>
        /// Recomputes after changing the base only to refresh the displayed text; the returned
        /// total is discarded.
        /// </summary>
        public void UpdateDrawDicesAmount(int amount)
        {
            drawDicesAmount += amount;
            GetDrawDiceAmountWithOmensModifiers();
        }

        /// <summary>
        /// Counts dice whose name matches case-insensitively, either exactly or as a substring.
        /// Example: with exactName false, the query "rock" counts a die named "Big Rock", and with
        /// exactName true it does not.
        /// </summary>
        public int GetDiceByNameAmount(string diceName, bool exactName)
        {
            List<Dice> dices = new List<Dice>();
            // Reward and map states read the full pool. Every other state reads draw pool, discard
            // and hand preview, which together stand for the pool during battle.
            if (ReferenceSingleton<GameStateManager>.Instance.CurrentState == ReferenceSingleton<GameStateManager>.Instance.PlayerRewardState || ReferenceSingleton<GameStateManager>.Instance.CurrentState == ReferenceSingleton<GameStateManager>.Instance.MapState)
            {
                dices.AddRange(dicePool.GetAllDices());
            }
            else
            {
                dices.AddRange(drawPool.GetAllDices());
                dices.AddRange(discard.GetAllDices());
                for (int i = 0; i < HandDicePreview.Count; i++)
                {
                    dices.Add(HandDicePreview[i]);
                }
            }

            int amount = 0;

            for (int i = 0; i < dices.Count; i++)
            {
                Dice dice = dices[i];
                if (exactName)
                {
                    if (dice.DiceName.ToLower() == diceName.ToLower())
                        amount++;
                } 
                else
                {
                    if (dice.DiceName.ToLower().Contains(diceName.ToLower()))
                        amount++;
                }
            }
            return amount;
        }

        /// <summary>
        /// onlyFromDicePool overrides everything else. onlyFromHand only matters outside the reward
        /// and map states, where it drops the draw pool and discard and keeps HandDicePreview.
        /// </summary>
        public Dictionary<string, int> GetDiceByTypeAmount(bool onlyFromHand, bool onlyFromDicePool = false)
        {
            List<Dice> dices = new List<Dice>();

            if (!onlyFromDicePool)
            {
                if (ReferenceSingleton<GameStateManager>.Instance.CurrentState == ReferenceSingleton<GameStateManager>.Instance.PlayerRewardState || ReferenceSingleton<GameStateManager>.Instance.CurrentState == ReferenceSingleton<GameStateManager>.Instance.MapState)
                {
                    dices.AddRange(dicePool.GetAllDices());
                }
                else
                {
                    if (!onlyFromHand)
                    {
                        dices.AddRange(drawPool.GetAllDices());
                        dices.AddRange(discard.GetAllDices());
                    }
                    for (int i = 0; i < HandDicePreview.Count; i++)
                    {
                        dices.Add(HandDicePreview[i]);
                    }
                }
            }
            else
            {
                dices.AddRange(dicePool.GetAllDices());
            }
                

            // Every tier's asset name must be one of these ten keys, because the indexer below
            // throws KeyNotFoundException for any other name. Tiers with no dice still appear with
            // 0.
            Dictionary<string, int> rarities = new Dictionary<string, int>() {
                                                                                {"Starter", 0},
                                                                                {"Safe", 0},
                                                                                {"Balanced", 0 },
                                                                                {"Risky", 0 },
                                                                                {"Epic", 0 },
                                                                                {"Enchantment", 0 },
                                                                                {"Purification", 0 },
                                                                                {"Tactical", 0 },
                                                                                {"Hex", 0 },
                                                                                {"Debug", 0 }
            };

            for (int i = 0; i < dices.Count; i++)
            {
                Dice dice = dices[i];
                if (dice == null)
                {
                    Debug.Log("GetDiceByTypeAmount DIE NULL");
                    continue;
                }
                // Unity's object truth test skips dice with no tier or a destroyed one, so they
                // are not counted.
                if (dice.DiceTier)
                    rarities[dice.DiceTier.name]++;
            }
            return rarities;
        }

        /// <summary>
        /// Same tally as GetDiceByTypeAmount but always over HandDicePreview only, whatever the
        /// game state.
        /// </summary>
        public Dictionary<string, int> GetDiceByTypeAmountOnlyFromHand()
        {
            List<Dice> dices = new List<Dice>();

            for (int i = 0; i < HandDicePreview.Count; i++)
            {
                dices.Add(HandDicePreview[i]);
            }

            Dictionary<string, int> rarities = new Dictionary<string, int>() {
                                                                                {"Starter", 0},
                                                                                {"Safe", 0},
                                                                                {"Balanced", 0 },
                                                                                {"Risky", 0 },
                                                                                {"Epic", 0 },
                                                                                {"Enchantment", 0 },
                                                                                {"Purification", 0 },
                                                                                {"Tactical", 0 },
                                                                                {"Hex", 0 },
                                                                                {"Debug", 0 }
            };

            for (int i = 0; i < dices.Count; i++)
            {
                Dice dice = dices[i];
                if (dice == null)
                {
                    Debug.Log("GetDiceByTypeAmountOnlyFromHand DIE NULL");
                    continue;
                }
                if (dice.DiceTier)
                    rarities[dice.DiceTier.name]++;
            }
            return rarities;
        }

        /// <summary>
        /// Counts matching faces, not dice: a die with three faces using the given action adds 3.
        /// The source choice follows the same flags and game-state rule as GetDiceByTypeAmount.
        /// </summary>
        public int GetAmountOfActions(BattleAction battleAction, bool onlyFromHand, bool onlyFromDicePool = false)
        {
            List<Dice> dices = new List<Dice>();
            
            if (!onlyFromDicePool)
            {
                if (ReferenceSingleton<GameStateManager>.Instance.CurrentState == ReferenceSingleton<GameStateManager>.Instance.PlayerRewardState || ReferenceSingleton<GameStateManager>.Instance.CurrentState == ReferenceSingleton<GameStateManager>.Instance.MapState)
                {
                    dices.AddRange(dicePool.GetAllDices());
                }
                else
                {
                    if (!onlyFromHand)
                    {
                        dices.AddRange(drawPool.GetAllDices());
                        dices.AddRange(discard.GetAllDices());
                    }

                    for (int i = 0; i < HandDicePreview.Count; i++)
                    {
                        dices.Add(HandDicePreview[i]);
                    }
                }
            }
            else
            {
                dices.AddRange(dicePool.GetAllDices());
            }

            int amount = 0;

            for (int i = 0; i < dices.Count; i++)
            {
                Dice dice = dices[i];
                if (dice == null)
                {
                    Debug.Log("GetDiceByTypeAmount DIE NULL");
                    continue;
                }

                for (int j = 0; j < dice.GetDiceFaces(false).Length; j++)
                {
                    // Each face's BattleAction is compared to the given action with ==.
                    if (dice.GetDiceFaces(false)[j].BattleAction == battleAction)
                        amount++;
                }
            }
            return amount;
        }

        /// <summary>
        /// If a modifier for the same interaction exists, only its amount is overwritten and the
        /// passed object is not stored. Otherwise the passed object is added. Then every hand die
        /// re-applies the full list and refreshes its shown face.
        /// </summary>
        public void TogglePlayerActionValueModifier(ActionValueModifier actionValueModifier)
        {
            ActionValueModifier currentActionValueModifier = GetActionValueModifier(actionValueModifier.BattleActionInteractionEnum);
            if(currentActionValueModifier == null)
            {
                actionValueModifiers.Add(actionValueModifier);
            } 
            else
            {
                currentActionValueModifier.ActionValueModifierAmount = actionValueModifier.ActionValueModifierAmount;
            }

            for (int i = 0; i < handDices.Count; i++)
            {
                handDices[i].Dice.ToggleActionValueModifier(actionValueModifiers);
                handDices[i].UpdateDiceFace(true);
            }           

        }

        /// <summary>
        /// Linear search returning the first modifier for the interaction, or null if none is
        /// stored.
        /// </summary>
        private ActionValueModifier GetActionValueModifier(BattleActionInteractionEnum battleActionInteractionEnum)
        {
            for (int i = 0; i < actionValueModifiers.Count; i++)
            {
                if (actionValueModifiers[i].BattleActionInteractionEnum == battleActionInteractionEnum)
                {
                    return actionValueModifiers[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Each stored modifier finds itself by its interaction and keeps its amount, so the effect
        /// is to re-apply the list to the hand once per modifier.
        /// </summary>
        public void UpdateActionValueModifier()
        {
            for (int i = 0; i < actionValueModifiers.Count; i++)
            {
                TogglePlayerActionValueModifier(actionValueModifiers[i]);
            }
        }

        /// <summary>
        /// Checks the current action face of each hand die for a corrupt action when corrupt is
        /// true, else for a purify action. The second action counts only when EnableSecondAction is
        /// set. An empty hand gives false.
        /// </summary>
        public bool IsAnyPurifyCorruptAction(bool corrupt)
        {
            for (int i = 0; i < handDices.Count; i++)
            {
                if (corrupt)
                {
                    if (handDices[i].ActionFace.BattleAction is CorruptAction)
                    {
                        return true;
                    }
                    if (handDices[i].ActionFace.EnableSecondAction && handDices[i].ActionFace.SecondBattleAction is CorruptAction)
                    {
                        return true;
                    }
                }
                else
                 {
                    if (handDices[i].ActionFace.BattleAction is PurifyAction)
                    {
                        return true;
                    }
                    if (handDices[i].ActionFace.EnableSecondAction && handDices[i].ActionFace.SecondBattleAction is PurifyAction)
                    {
                        return true;
                    }
                }
                
            }
            return false;
        }

        /// <summary>
        /// A die is must-use when its action's base data reports a mandatory interaction; true at
        /// the first such die.
        /// </summary>
        public bool IsAnyMustUseDice()
        {
            for (int i = 0; i < handDices.Count; i++)
            {
                if (CheckIfHandContainsInteractions(handDices[i]))
                {
                    DebugExtensions.DebugLogIfVerbose("Player hand has at least 1 must use action", verbose);
                    return true;
                }
            }
            DebugExtensions.DebugLogIfVerbose("Player hand has no must use action", verbose);
            return false;
        }

        private bool CheckIfHandContainsInteractions(DiceInstance diceInstance)
        {
            return diceInstance.ActionFace.BattleAction.BaseBattleActionData.HasMandatoryBattleActionInteractionEnum();

        }

        /// <summary>
        /// True at the first die without a mandatory interaction; an empty hand gives false.
        /// </summary>
        public bool IsAnyNonMustUseDice()
        {
            for (int i = 0; i < handDices.Count; i++)
            {
                if (!CheckIfHandContainsInteractions(handDices[i]))
                {
                    DebugExtensions.DebugLogIfVerbose("Player hand has at least 1 non must use action", verbose);
                    return true;
                }
            }
            DebugExtensions.DebugLogIfVerbose("Player hand has no non must use action", verbose);
            return false;
        }

        /// <summary>
        /// Counts the whole hand with no early exit and needs two or more non-must-use dice.
        /// </summary>
        public bool IsAtLeastTwoNonMustUseDice()
        {
            int nonMustUseDiceCounter = 0;
            for (int i = 0; i < handDices.Count; i++)
            {
                if (!CheckIfHandContainsInteractions(handDices[i]))
                {
                    nonMustUseDiceCounter++;
                }
            }
            if (nonMustUseDiceCounter >= 2)
                return true;

            return false;
        }

        /// <summary>
        /// A die qualifies only if it is non-must-use and its action passes the cast condition for
        /// the player owner.
        /// </summary>
        public bool IsAnyPlayableNonMustUseActions()
        {
            for (int i = 0; i < handDices.Count; i++)
            {
                BattleAction battleAction = handDices[i].ActionFace.BattleAction;
                if (!CheckIfHandContainsInteractions(handDices[i]) && battleAction.CheckConditionToBeCasted(true, DiceOwnerEnum.PLAYER))
                {
                    DebugExtensions.DebugLogIfVerbose("Player hand has at least 1 Playable Non Must Use use action", verbose);
                    return true;
                }
            }
            DebugExtensions.DebugLogIfVerbose("Player hand has no Playable Non Must Use use action", verbose);
            return false;
        }

        /// <summary>
        /// Does nothing once the achievement is unlocked. Within the list it stops as soon as one
        /// increment unlocks it, so the remaining instances are not tracked.
        /// </summary>
        public void DiceInstanceRerolledListAndCheckAchievement(List<DiceInstance> diceInstances)
        {
            if (denyingDestinyAchievementData.IsUnlocked())
                return;
            for (int i = 0; i < diceInstances.Count; i++)
            {
                IncreaseDiceInstanceRerolledAndCheckAchievement(diceInstances[i]);
                if(denyingDestinyAchievementData.IsUnlocked())
                    break;
            }
        }

        /// <summary>
        /// A first reroll adds an entry at 1 without checking the threshold, so unlocking needs a
        /// repeat reroll of the same instance. Example: with a threshold of 3, the third reroll of
        /// one instance in a turn unlocks the achievement and empties the list.
        /// </summary>
        void IncreaseDiceInstanceRerolledAndCheckAchievement(DiceInstance diceInstance)
        {
            for (int i = 0; i < RerolledDiceInstances.Count; i++)
            {
                if(RerolledDiceInstances[i].diceInstance == diceInstance)
                {
                    RerolledDiceInstances[i].rerolledAmount += 1;
                    if(RerolledDiceInstances[i].rerolledAmount >= denyingDestinyAchievementData.AchievementVariableAmount)
                    {
                        denyingDestinyAchievementData.Unlock(true);
                        RerolledDiceInstances.Clear();
                    }
                    return;
                }
            }
            RerolledDiceInstances.Add(new RerolledDiceInstance(1, diceInstance));
        }

        /// <summary>
        /// Searches from the end and removes one entry. Each instance has at most one entry,
        /// because IncreaseDiceInstanceRerolledAndCheckAchievement adds only when no match exists.
        /// </summary>
        public void RemoveDiceRerolledFromRerolledDiceInstances(DiceInstance diceInstance)
        {
            if (denyingDestinyAchievementData.IsUnlocked())
                return;
            for (int i = RerolledDiceInstances.Count - 1; i >= 0; i--)
            {
                if (RerolledDiceInstances[i].diceInstance == diceInstance)
                {
                    RerolledDiceInstances.RemoveAt(i);
                    return;
                }
            }
        }
    }
}
