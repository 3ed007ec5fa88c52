/*
 * Removes the chosen dice from the player's hand and stores them. It then purifies one randomly
 * picked active corrupted animal with the cast amount and finishes with the inherited possible
 * second purify. The action queue is locked from selection and released on cancel.
 */
using System.Collections.Generic;
using GalreNia.Events;
using GalreNia.Variables;
using NaughtyAttributes;
using UnityEngine;
using GalreNia.SeedLogic;
using UnityEngine.Events;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "ViolentFlingAction", menuName = "Data/Battle/Battle Actions/Tactical Actions/ViolentFling Action")]
    public class ViolentFlingAction : ChooseDiceAction
    {
        [Header("Destroy Action")]
        [SerializeField] private PurifyAction purifyAction;
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;
        
        [Header("Debug")] 
        [HorizontalLine(2, color: EColor.Red)]
        [SerializeField] protected bool verbose;
        
        public override void ActionSelected(int amount)
        {
            base.ActionSelected(amount);
            
            // The lock is taken as soon as the action is selected, before any die is chosen.
            ReferenceSingleton<GameStateManager>.Instance.SetActionQueueLock(true);
        }

        public override void ActionCanceled()
        {
            // Cancelling releases the lock taken at selection.
            ReferenceSingleton<GameStateManager>.Instance.SetActionQueueLock(false);
        }

        public override bool CheckConditionToBeCasted(bool playerHand, DiceOwnerEnum diceOwnerEnum)
        {
            // Needs at least two dice in hand; with exactly one it returns false.
            return ReferenceSingleton<PlayerDiceManager>.Instance.GetDiceInHandAmount() > 1;
        }

        public override void CastAmount(int amount, GameObject source)
        {
            for (int i = 0; i < diceList.Count; i++)
            {
                DiceInstance diceInstance = diceList[i];
                DebugExtensions.DebugLogIfVerbose($"DESTROY HAND DICE: Destroyed dice {diceInstance.name}", verbose);
                // Each die is taken out of the hand before it is stored.
                ReferenceSingleton<PlayerDiceManager>.Instance.RemoveDiceInstanceFromHand(diceInstance);
                diceInstance.StoreDiceInstance();
            }

            //Then Purify
            List<GameObject> activeCorruptedAnimals = currentCorruptedAnimals.activeCorruptedAnimals;
            // The purify uses the cast amount, however many dice were removed above.
            purifyAction.CastTargetAmount(activeCorruptedAnimals.PickRandom(true), amount, source);

            CastWithPossibleRandomPurifyAsSecondAction();
        }
    }
}
