/*
 * Omen that rerolls a corrupted enemy's dice once the action queue reaches the queued coroutine. A
 * flag shared between ActivateOmen and that coroutine stops a second reroll from being queued
 * while one is pending. Initialize clears the flag before handing over to the base setup, so a
 * flag left set in an earlier battle cannot block activation.
 */
using Astrea.BattleActions;
using GalreNia.Events;
using System.Collections;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenuAttribute(fileName = "DisturbingCosmolabeOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/DisturbingCosmolabeOmenData")]
    public class DisturbingCosmolabeOmenData : OnPlayerCorruptEnemyOmenData
    {
        [Header("Disturbing Cosmolabe")] [SerializeField] private RerollAction rerollAction;

        /// <summary>
        /// Set when a reroll is queued and cleared by the coroutine on both its branches, whether
        /// or not the enemy was defeated.
        /// </summary>
        private bool alreadyActivated;

        public override void Initialize(OmenInstance omenInstance)
        {
            alreadyActivated = false;

            base.Initialize(omenInstance);
        }
        public override void ActivateOmen(GameObject target = null)
        {
            if (!alreadyActivated)
            {
                alreadyActivated = true;

                GameStateManager gameStateManager = ReferenceSingleton<GameStateManager>.Instance;
                // The reroll runs after the current action, and the game state is then switched to
                // its actions-queue state so the queue gets processed.
                gameStateManager.ActionsQueueState.EnqueueAfterAction(ActivateReroll(target));
                gameStateManager.SetActionsQueueState();

            }
        }

        private IEnumerator ActivateReroll(GameObject target)
        {
            // Three frames pass before the defeat check, so it reads the enemy's state after those
            // frames rather than at queue time.
            for (int i  = 0; i < 3;i++)
            {
                yield return new WaitForEndOfFrame();
            }

            
            

            // If the enemy is defeated, no reroll happens and alreadyActivated is cleared at
            // once.
            if (!target.GetComponent<CorruptionStats>().IsDefeated())
            {


                var corruptedAnimalActivation = target.GetComponent<CorruptedAnimalActivation>();
                // Only enemies with a spawned basic die are rerolled, as an external reroll of the
                // dice their activation component returns for false.
                if (corruptedAnimalActivation.BasicDiceSpawned)
                {
                    rerollAction.ExternalCast(corruptedAnimalActivation.GetDiceInstancesToRoll(false),
                        RollDiceActionType.EXTERNALREROLL);
                }


                // The flag stays set during this 0.1 second pause, so any activation in that
                // window is ignored.
                yield return new WaitForSeconds(0.1f);

                alreadyActivated = false;
            }
            else
            {
                alreadyActivated = false;
            }
        }


    }
}
