/*
 * Applies a start-of-turn pulse that either corrupts or purifies every active unit by the stack
 * amount, chosen by corruptionPulse. The description joins a localized "start of its turn" clause,
 * the configured action's text, an optional torment line and the appended text. Activation does
 * not act directly. It queues PulseCoroutine through the actions queue's pulse-specific enqueue
 * method and then switches the game state to that queue. The coroutine waits 0.2s, marks the
 * effect, waits 0.5s, and spawns VFX, playing SFX only when VFX are enabled. It then applies the
 * pulse and holds for 0.6s, 1.3s in all. The increase-corruption settings are exposed read-only
 * for other code to use.
 */
using System.Collections;
using System.Collections.Generic;
using Astrea.BattleActions;
using NaughtyAttributes;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "PulseEffect", menuName = "Data/Battle/Effects/Pulse Effect")]
    public class PulseEffect : Effect
    {
        [SerializeField] private bool corruptionPulse;
        /// <summary>
        /// Supplies the list of units hit by the pulse; each unit in it must carry a
        /// CorruptionStats component.
        /// </summary>
        [SerializeField] private CurrentActiveUnits currentActiveUnits;
        [Header("Description")]
        [SerializeField] private BattleAction battleAction;
        [Header("Corruption Increase")]
        [SerializeField, HideIf("corruptionPulse")] private bool increaseCorruptionReceived;
        [SerializeField, ShowIf("increaseCorruptionReceived")] private Effect tormentEffect;
        [SerializeField, ShowIf("increaseCorruptionReceived")] private bool enableIncreaseCorruptionReceivedFixedAmount;
        [SerializeField, ShowIf("enableIncreaseCorruptionReceivedFixedAmount")] private int increaseCorruptionReceivedFixedAmount;

        public bool IncreaseCorruptionReceived => increaseCorruptionReceived;
        public bool EnableIncreaseCorruptionReceivedFixedAmount => enableIncreaseCorruptionReceivedFixedAmount;
        public int IncreaseCorruptionReceivedFixedAmount => increaseCorruptionReceivedFixedAmount;

        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            string whenDescription  = localizationManager.GetLocalizedAtTheStartOfItsTurn(true);
            string actionDescription = battleAction.GetActionDescription(amount);
            string description =  whenDescription + actionDescription 
                                                  + GetIncreaseCorruptionReceivedDescription(amount)
                                                  + AppendedDescription();
            return description;  
        }

        private string GetIncreaseCorruptionReceivedDescription(int amount)
        {
            if (increaseCorruptionReceived)
            {
                // Example: with the fixed amount enabled and set to 2, a stack of 5 still shows
                // the torment effect with 2.
                int finalAmount = enableIncreaseCorruptionReceivedFixedAmount ? increaseCorruptionReceivedFixedAmount : amount;
                return "\n" + tormentEffect.GetEffectDescription(finalAmount);
            }
            return "";
        }
        
        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            // Returns before the pulse happens; the amount is applied later, when the queue runs
            // the coroutine.
            ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueNefariousPulseDischargeRuinAction(PulseCoroutine(effectAmount, effectOwner));
            ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState);
            return effectAmount;
        }

        private IEnumerator PulseCoroutine(int effectAmount, GameObject effectOwner)
        {
            yield return new WaitForSeconds(0.2f);
            effectOwner.GetComponent<UnitEffects>().IsEffectActive(this, appendOnList: true);
            yield return new WaitForSeconds(.5f);
            SpawnVFX(GetVFXOwnerPosition(effectOwner), 5);
            if (IsVFXEnabled())
            {
                PlayEffectActivationSFX();
            }
            List<GameObject> currentActiveUnitList = currentActiveUnits.GetCurrentActiveUnits();
            for (int i = 0; i < currentActiveUnitList.Count; i++)
            {
                CorruptionStats corruptionStats = currentActiveUnitList[i].GetComponent<CorruptionStats>();
                // Each unit gets the full effectAmount; the amount is not split among units.
                if (corruptionPulse)
                {
                    corruptionStats.Corrupt(effectAmount);
                }
                else
                {
                    corruptionStats.Purify(effectAmount);
                }
            }
            yield return new WaitForSeconds(.6f);
        }
    }
}
