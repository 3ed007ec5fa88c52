/*
 * Specializes the dice-tier omen so that a matching die tells the battle handler
 * PurgingIncenseActivated and is then destroyed through its dispose action. ActivateOmen is
 * overridden to keep its own counter, which resets to 0 when it reaches TriggerAmount.
 * GetOmenAction is replaced so that the trigger is skipped when the current action is a
 * PurgeAction. The omen instance is stored at Initialize because ActivateOmen has no parameter for
 * it.
 */
using System;
using Astrea.BattleActions;
using GalreNia;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "PurgingIncenseOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/PurgingIncenseOmenData")]
    public class PurgingIncenseOmenData : OnSpecificDiceTierOmenData
    {
        #region Variables

        private OmenInstance omenInstance;

        #endregion Variables
        
        
        
        public override void Initialize(OmenInstance omenInstance)
        {
            this.omenInstance = omenInstance;
            base.Initialize(omenInstance);
        }

        public override void ActivateOmen(GameObject target = null)
        {
            if (EnableOmenCounter)
            {
                // Example with TriggerAmount 3: counter goes to 1, then 2, then 3, which reaches
                // the limit. It resets to 0 and the current die is destroyed.
                counter++;
                
                if (counter >= TriggerAmount)
                {
                    counter = 0;
                    ReferenceSingleton<BattleHandler>.Instance.PurgingIncenseActivated();
                    
                    omenInstance.EnqueueOmenFeedbackAndPlay();
                    (ReferenceSingleton<BattleHandler>.Instance.CurrentActionInstance as DiceInstance).DestroyDiceDisposeAction();
                }
                
                omenInstance.UpdateOmenCounter();
            }
            else
            {
                // Without the counter, every call reports the activation and destroys the current
                // die.
                ReferenceSingleton<BattleHandler>.Instance.PurgingIncenseActivated();
                (ReferenceSingleton<BattleHandler>.Instance.CurrentActionInstance as DiceInstance).DestroyDiceDisposeAction();
            }
        }

        protected override Action<DiceTier> GetOmenAction(OmenInstance omenInstance)
        {
            return diceTierToCompare =>
            {
                if (diceTierToCompare == diceTier)
                {
                    bool ignoreCastAction = false;
                    
                    // If the current action's battle action is a PurgeAction, ignoreCastAction is
                    // set. That blocks the triggering activation and, without the counter, every
                    // activation. The use just before the trigger still activates.
                    if (ReferenceSingleton<BattleHandler>.Instance.CurrentActionInstance != null && ReferenceSingleton<BattleHandler>.Instance.CurrentActionInstance.ActionFace.BattleAction is PurgeAction)
                    {
                        ignoreCastAction = true;
                    }
                    
                    if (EnableOmenCounter)
                    {
                        if (OmenTriggered())
                        {
                            if (!ignoreCastAction)
                            {
                                omenInstance.EnqueueOmenFeedbackAndPlay();
                                omenInstance.StopBlinkingFeedback();

                                ActivateOmen();
                            }
                        }
                        else if (OmenAboutToTrigger())
                        {
                            omenInstance.PlayBlinkingFeedback();
                            ActivateOmen();
                        }
                    }
                    else
                    {
                        if (!ignoreCastAction)
                            ActivateOmen();
                    }
                }
            };
        }
    }
}
