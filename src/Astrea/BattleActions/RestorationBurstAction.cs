/*
 * Purifies all of a companion's corruption, then fires a follow-up battle action scaled by how
 * much was removed. CastTargetAmount queues RestorationBurstCoroutine on the action queue. The
 * coroutine plays VFX with optional waits, purifies the target and passes the scaled amount to
 * omenLogic.
 */
using System.Collections;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "RestorationBurstAction", menuName = "Data/Battle/Battle Actions/Hevelius/RestorationBurst Action")]
    public class RestorationBurstAction : BattleAction
    {
        [Header("Sacrifice Companion Action")]
        [SerializeField] private CurrentCompanions currentCompanions;

        [SerializeField] protected BattleAction battleAction;

        [SerializeField] private OmenLogic omenLogic;
        
        public BattleAction BattleAction => battleAction;
        
        [SerializeField] private float vfxDelay;

        [SerializeField] private float purifyDelay;

        /// <summary>
        /// The per-target check reads CurrentCorruption, while the cast check below reads
        /// GetCorruptionPercentage.
        /// </summary>
        public override bool CheckCondition(GameObject target, int actionValue)
        {
            return target.GetComponent<CorruptionStats>().CurrentCorruption > 0;
        }

        /// <summary>
        /// Castable when any active companion has a corruption percentage above zero; with no
        /// active companions the result is false.
        /// </summary>
        public override bool CheckConditionToBeCasted(bool playerHand, DiceOwnerEnum diceOwnerEnum)
        {
            var activeCompanions = currentCompanions.ActiveCompanions;
            
            if (activeCompanions.Count > 0)
            {
                for (int i = 0; i < activeCompanions.Count; i++)
                {
                    if (activeCompanions[i].GetComponent<CorruptionStats>().GetCorruptionPercentage() > 0)
                    {
                        return true;
                    }
                }
            }
            
            return false;
        }
        
        public override void CastTargetAmount(GameObject target, int amount, GameObject source)
        {
            ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(RestorationBurstCoroutine(target, amount, source));
            ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
        }

        IEnumerator RestorationBurstCoroutine(GameObject target, int amount, GameObject source)
        {
            if (IsVFXEnabled())
            {
                PlaySFX();
                SpawnVFX(GetVFXOwnerPosition(target), 0f);
                yield return new WaitForSeconds(vfxDelay);
            }
            
            CompanionCorruptionStats targetCorruptionStats = target.GetComponent<CompanionCorruptionStats>();

            // All current corruption is removed with the PIERCE modifier. The amount is cast to
            // int, so a value of 7.8 purifies 7.
            int amountToHeal = (int) targetCorruptionStats.CurrentCorruption;
            
            targetCorruptionStats.Purify(amountToHeal, source, CorruptionPurifyModifierEnum.PIERCE);
            
            CheckCancelAutoOnDiceCastedOnRuneCasted(source);

            // The second wait happens only when VFX is enabled, like the first.
            if (IsVFXEnabled())
            {
                yield return new WaitForSeconds(purifyDelay);
            }
            
            // The follow-up amount is the action amount times the corruption removed. For example,
            // amount 2 with 7 purified gives 14, and a target with no corruption gives 0.
            omenLogic.ActivateOmen(battleAction, amount * amountToHeal, target, source, CorruptionPurifyModifierEnum.NONE);
        }
    }
}
