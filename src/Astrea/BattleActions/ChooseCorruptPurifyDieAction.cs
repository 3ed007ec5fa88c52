/*
 * Decides whether a dice-choosing action that works on corrupt or purify faces can be cast, and
 * whether a given die can be picked. The interactWithCorruptAction flag sets which kind of action
 * to look for. CheckInteraction tests one die's action face for that kind, and both checks below
 * use it. The cast check first scans the dice spawned by active corrupted animals and then by
 * companions, and only then asks the player's dice manager.
 */
using GalreNia;
using NaughtyAttributes;
using UnityEngine;

namespace Astrea.BattleActions
{
    public class ChooseCorruptPurifyDieAction : ChooseDiceAction
    {
        [Header("Action Specifics")]
        [SerializeField] protected bool interactWithCorruptAction;
        
        [SerializeField] private bool useOnEnemiesAndCompanions = true;
        
        [SerializeField] [ShowIf("useOnEnemiesAndCompanions")] protected CurrentCorruptedAnimals currentCorruptedAnimals;
        
        [SerializeField] [ShowIf("useOnEnemiesAndCompanions")] protected CurrentCompanions currentCompanions;

        /// <summary>
        /// When set, CheckConditionToBeCasted returns true at once and no dice are scanned.
        /// </summary>
        [SerializeField] private bool ignoreCheckCondition;
        public bool UseOnEnemiesAndCompanions => useOnEnemiesAndCompanions;
        
        public override bool CheckConditionToBeCasted(bool playerHand, DiceOwnerEnum diceOwnerEnum)
        {
            if (ignoreCheckCondition)
            {
                return true;
            }
            
            // With the enemy and companion scan off, only the player's dice manager decides. The
            // two serialized lists are not read here, and the inspector shows them only when this
            // flag is on.
            if (!useOnEnemiesAndCompanions)
            {
                return ReferenceSingleton<PlayerDiceManager>.Instance.IsAnyPurifyCorruptAction(interactWithCorruptAction);
            }

            // A corrupted animal's boost die is tested only when its basic die has spawned and did
            // not match, and only when the animal is boosted. Unlike the companion loop, this loop
            // does not check ActionEnabled.
            for (int i = 0; i < currentCorruptedAnimals.activeCorruptedAnimals.Count; i++)
            {
                CorruptedAnimalActivation currentCorruptedAnimalInstantiated = currentCorruptedAnimals.activeCorruptedAnimals[i].GetComponent<CorruptedAnimalActivation>();
                
                if (currentCorruptedAnimalInstantiated.BasicDiceSpawned)
                {
                    DiceInstance basicDiceInstantiated = currentCorruptedAnimalInstantiated.BasicDiceInstance;

                    if (CheckInteraction(basicDiceInstantiated))
                    {
                        return true;
                    }

                    if (currentCorruptedAnimalInstantiated.IsBoosted && currentCorruptedAnimalInstantiated.BoostDiceSpawned)
                    {
                        DiceInstance boostDiceInstantiated = currentCorruptedAnimalInstantiated.BoostDiceInstance;

                        if (CheckInteraction(boostDiceInstantiated))
                        {
                            return true;
                        }
                    }
                }
            }
            
            // Companion dice count only when ActionEnabled is set, so a disabled companion die
            // never makes the action castable.
            for (int i = 0; i < currentCompanions.ActiveCompanions.Count; i++)
            {
                CompanionAbility currentCompanionInitialized = currentCompanions.ActiveCompanions[i].GetComponent<CompanionAbility>();
                
                if (currentCompanionInitialized.BasicDiceSpawned)
                {
                    DiceInstance basicDiceInstantiated = currentCompanionInitialized.BasicDiceInstance;

                    if(basicDiceInstantiated.ActionEnabled && CheckInteraction(basicDiceInstantiated))
                    {
                        return true;
                    }

                    if (currentCompanionInitialized.IsBoosted && currentCompanionInitialized.BoostDiceSpawned)
                    {
                        DiceInstance boostDiceInstantiated = currentCompanionInitialized.BoostDiceInstance;

                        if (boostDiceInstantiated.ActionEnabled && CheckInteraction(boostDiceInstantiated))
                        {
                            return true;
                        }
                    }
                }
            }

            // This point is reached only when no animal or companion die matched; the player's own
            // dice then decide the result.
            return ReferenceSingleton<PlayerDiceManager>.Instance.IsAnyPurifyCorruptAction(interactWithCorruptAction);
        }
        
        /// <summary>
        /// Returns true when the face's first action is of the wanted kind, or when its second
        /// action is and EnableSecondAction is set. The wanted kind is CorruptAction if
        /// interactWithCorruptAction is set and PurifyAction otherwise. Example: for a purify
        /// action, take a face whose first action is anything else and whose second action is a
        /// PurifyAction. With EnableSecondAction on the result is true, and with it off the result
        /// is false.
        /// </summary>
        protected bool CheckInteraction(DiceInstance diceInstance)
        {
            if (interactWithCorruptAction)
            {
                if (diceInstance.ActionFace.BattleAction is CorruptAction)
                {
                    return true;
                }

                if (diceInstance.ActionFace.EnableSecondAction)
                {
                    if (diceInstance.ActionFace.SecondBattleAction is CorruptAction)
                    {
                        return true;
                    }
                }
            }
            else
            {
                if (diceInstance.ActionFace.BattleAction is PurifyAction)
                {
                    return true;
                }

                if (diceInstance.ActionFace.EnableSecondAction)
                {
                    if (diceInstance.ActionFace.SecondBattleAction is PurifyAction)
                    {
                        return true;
                    }
                }
            }
            
            return false;
        }
        
        /// <summary>
        /// Picking a single die uses the same face test as the cast check, without the
        /// ActionEnabled filter that the companion loop applies.
        /// </summary>
        public override bool CheckCondition(DiceInstance diceInstance)
        {
            return CheckInteraction(diceInstance);
        }
    }
}
