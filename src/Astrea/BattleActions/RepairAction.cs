/*
 * Brings broken companions back into play and rolls their dice. CastTarget and AreaCastTarget
 * block interaction and call InitializeCompanion on each target. That hides the broken object,
 * shows the alive one and reinserts it into currentCompanions. The alive objects then go to
 * SpawnCompanionDice, which spawns their dice a few frames later and rolls them through
 * rerollAction. Targets are broken objects, and the alive companion is the first child of the
 * target's grandparent. RecycleAction and the repair variants reuse InitializeCompanion,
 * SpawnCompanionDice and GetAliveCompanion.
 */
using GalreNia;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "RepairAction", menuName = "Data/Battle/Battle Actions/Hevelius/Repair Action")]
    public class RepairAction : BattleAction
    {
        [Header("Repair Action")]
        [SerializeField] private CurrentCompanions currentCompanions;
        
        [SerializeField] protected RerollAction rerollAction;

        [SerializeField] private AchievementData astralTinkererAchievementData;
        
        public override bool CheckConditionToBeCasted(bool playerHand, DiceOwnerEnum diceOwnerEnum)
        {
            // Castable only when the player owns one or two companions and fewer are active than
            // owned. Example: two owned with one active gives true, two owned with two active
            // gives false, and zero or three owned always gives false.
            return (currentCompanions.ActiveCompanions.Count < 2 && currentCompanions.RuntimeCompanions.Count == 2) || (currentCompanions.ActiveCompanions.Count < 1 && currentCompanions.RuntimeCompanions.Count == 1);
        }
        
        public override void CastTarget(GameObject target, GameObject source)
        {
            // Interaction stays blocked until SpawnCompanionDice moves the game to the rerolling
            // state.
            ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.NoInteractionState);
           
            InitializeCompanion(target, true);
            
            GameObject aliveCompanion = GetAliveCompanion(target);
            
            List<GameObject> targets = new List<GameObject>();
            targets.Add(aliveCompanion);
            List<bool> boostedList = new List<bool>();
            // WasBoosted is read after initialization and carried along, so the boost can be
            // turned back on when the dice spawn.
            boostedList.Add(aliveCompanion.GetComponent<CompanionEffects>().WasBoosted);

            SpawnCompanionDice(targets, false, source, boostedList);

            SpawnVFX(GetVFXOwnerPosition(target));

            if (IsVFXEnabled())
            {
                PlaySFX();
            }
        }

        public override void AreaCastTarget(List<GameObject> targets, GameObject source)
        {
            ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.NoInteractionState);

            List<GameObject> gameObjects = new List<GameObject>();
            List<bool> boostedList = new List<bool>();

            for (int i = 0; i < targets.Count; i++)
            {
                // Each target is initialized and gets its own VFX, but all their dice go into one
                // SpawnCompanionDice call and roll together.
                InitializeCompanion(targets[i], true);
                SpawnVFX(GetVFXOwnerPosition(targets[i]));

                GameObject aliveCompanion = GetAliveCompanion(targets[i]);
                gameObjects.Add(aliveCompanion);
                boostedList.Add(aliveCompanion.GetComponent<CompanionEffects>().WasBoosted);   
            }

            SpawnCompanionDice(gameObjects, false, source, boostedList);

            if (IsVFXEnabled())
            {
                PlaySFX();
            }
        }

        /// <summary>
        /// Counts the repair and checks the achievement threshold, except for start-of-turn
        /// repairs. It then swaps the broken object for the alive one and puts the alive one back
        /// into ActiveCompanions. An oldCompanionIndex of -1 means the index is looked up from the
        /// runtime companion. RecycleAction passes the index itself because that slot already holds
        /// the new companion.
        /// </summary>
        public void InitializeCompanion(GameObject target, bool initializeCompanionEntirely, int oldCompanionIndex = -1, bool startOfTurnRepair = false)
        {
            var playerDiceHolder = ReferenceSingleton<PlayerDiceManager>.Instance.PlayerDiceHolder;

            if (!startOfTurnRepair)
            {
                playerDiceHolder.RepairedSentinelAmount++;

                if (playerDiceHolder.RearmedAndRepairedSentinelAmount >= astralTinkererAchievementData.AchievementVariableAmount)
                {
                    astralTinkererAchievementData.Unlock(true);
                }
            }
            
            target.transform.parent.gameObject.SetActive(false);

            CompanionInitializer companionInitializer = GetAliveCompanion(target).GetComponent<CompanionInitializer>();
            
            companionInitializer.gameObject.SetActive(true);

            // Inserting at the companion's owned index keeps ActiveCompanions in owned order.
            // Example: owned [A, B] with only B active; repairing A inserts at 0, giving [A, B].
            // An empty list is appended to instead, since inserting at index 1 into it would
            // throw.
            if (currentCompanions.ActiveCompanions.Count > 0)
            {
                int companionIndex = oldCompanionIndex == -1 ? currentCompanions.GetCompanionIndex(companionInitializer.RuntimeCompanion) : oldCompanionIndex;
                currentCompanions.ActiveCompanions.Insert(companionIndex, companionInitializer.gameObject);
            }
            else
            {
                currentCompanions.ActiveCompanions.Add(companionInitializer.gameObject);
            }
            
            currentCompanions.DecayedCompanions.Remove(companionInitializer.gameObject);
           
            // RecycleAction passes false here because it runs its own initialization afterwards.
            if (initializeCompanionEntirely)
            {
                companionInitializer.InitializeCompanionEntirelyRepairAction(startOfTurnRepair);
            }
        }

        protected void SpawnCompanionDice(List<GameObject> targets, bool recycle, GameObject source, List<bool> boostedList)
        {
            // The action queue is locked and the rerolling state set before the dice spawn three
            // frames later. boostedList must match targets index by index.
            ReferenceSingleton<GameStateManager>.Instance.SetActionQueueLock(true);
            ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.RerollingDiceState);
            
            InvokeAlternatives.InvokeAfterMultipleFrames(ReferenceSingleton<CoroutineHandler>.Instance, 3, delegate
            {
                List<DiceInstance> diceInstances = new List<DiceInstance>();
                
                for (int i = 0; i < targets.Count; i++)
                {
                    CompanionAbility initializer = targets[i].GetComponent<CompanionAbility>();

                    if (boostedList[i])
                    {
                        initializer.TurnOnBoosted();
                    }
                    
                    initializer.Spawn3DDice(null);
                    
                    var diceInstancesFromCompanion = initializer.GetDiceInstancesToRoll(false);
                    
                    diceInstances.AddRange(diceInstancesFromCompanion);
                }
                
                // Every collected die is enabled as a companion die, then all of them are rolled
                // in one REPAIR reroll.
                EnableDiceInstances(diceInstances, recycle);
                
                rerollAction.ExternalCast(diceInstances, RollDiceActionType.REPAIR, source);
            });
        }

        /// <summary>
        /// In recycle mode, each die's movement coroutines are stopped, its discarding flag is
        /// cleared and its trail is removed before it is enabled again.
        /// </summary>
        private void EnableDiceInstances(List<DiceInstance> diceInstances, bool recycle)
        {
            for (int i = 0; i < diceInstances.Count; i++)
            {
                if (recycle)
                {
                    diceInstances[i].DiceMovement.StopAllCoroutines();
                    diceInstances[i].Discarding = false;
                    diceInstances[i].KillTrail();
                }

                diceInstances[i].ToggleActionEnabled(true);
                diceInstances[i].ToggleCompanionDice(true);
            }
        }
        
        /// <summary>
        /// Used by RecycleAction: one target, with recycle mode on.
        /// </summary>
        public void RecycleActionSpawnCompanionDice(GameObject target, GameObject source)
        {
            List<GameObject> gameObjects = new List<GameObject>();
            gameObjects.Add(target);
            List<bool> boostedList = new List<bool>();
            boostedList.Add(target.GetComponent<CompanionEffects>().WasBoosted);
            
            SpawnCompanionDice(gameObjects, true, source, boostedList);
        }

        /// <summary>
        /// Relies on the hierarchy where the target's grandparent holds the alive companion as its
        /// first child.
        /// </summary>
        protected GameObject GetAliveCompanion(GameObject target)
        {
            return target.transform.parent.parent.GetFirstChild().gameObject;
        }
    }
}
