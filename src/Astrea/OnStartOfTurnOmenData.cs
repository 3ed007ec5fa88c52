/*
 * The base for omens that act at the start of the player's turn. Initialize registers a check
 * delegate that the handler runs each turn. With a counter, it queues the real action only on the
 * turn the counter is about to trigger; otherwise it activates directly and updates the counter.
 * Without a counter, it queues the action every turn. Omens marked to reset between battles are
 * enrolled in a restart list. Difficulty-level omens go in a separate list and never update
 * counter feedback.
 */
using System;
using GalreNia;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "OnStartOfTurnOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/OnStartOfTurn Omen Data")]
    public class OnStartOfTurnOmenData : OmenData
    {
        [Header("OnStartOfTurn Omen")]
        [SerializeField]
        private StartBattleStartEndTurnOmensHandler startBattleStartEndTurnOmensHandler;
        /// <summary>
        /// When set, the omen is enrolled in a restart list at end of battle.
        /// </summary>
        [SerializeField]
        private bool resetBetweenBattles;
        
        private Action omenAction;
        private Action omenCheckActivationAction;

        /// <summary>
        /// Only set for non-difficulty omens that reset between battles. Used to remove them from
        /// RestartEndBattleOmens.
        /// </summary>
        private OmenInstance omenInstance;

        public override void Initialize(OmenInstance omenInstance)
        {
            // Each Initialize starts the count from 0.
            counter = 0;

            // EnableOmenCounter picks the delegate here. It must keep the same value, because the
            // branch below and the description read it again.
            omenAction = EnableOmenCounter ?
                OmenWithCounterAction(omenInstance) :
                OmenNoCounterAction(omenInstance);

            if (EnableOmenCounter)
            {
                omenCheckActivationAction = () =>
                {
                    // For example, with TriggerAmount 3, counters 0 and 1 take the direct
                    // ActivateOmen path, while counter 2 queues omenAction for the turn's action
                    // pass.
                    if (OmenAboutToTrigger())
                    {
                        startBattleStartEndTurnOmensHandler.StartOfTurnOmenActions.Add(omenAction);
                    }
                    else
                    {
                        ActivateOmen();
                        // Difficulty-level omens skip the counter display update.
                        if (!DifficultyLevelOmenData)
                        {
                            omenInstance.UpdateOmenCounter();
                        }
                    }
                };
            }
            else
            {
                omenCheckActivationAction = () =>
                {
                    startBattleStartEndTurnOmensHandler.StartOfTurnOmenActions.Add(omenAction);
                };
            }
            
            // Only the check delegate is registered permanently. omenAction is added to
            // StartOfTurnOmenActions by the check as each turn needs it.
            startBattleStartEndTurnOmensHandler.StartOfTurnOmenCheckActivateActions.Add(omenCheckActivationAction);
            
            if (resetBetweenBattles)
            {
                // Non-difficulty omens register their instance, while difficulty-level omens
                // register this data object.
                if (!DifficultyLevelOmenData)
                {
                    startBattleStartEndTurnOmensHandler.RestartEndBattleOmens.Add(omenInstance);
                    this.omenInstance = omenInstance;
                }
                else
                {
                    startBattleStartEndTurnOmensHandler.RestartEndBattleOmensDifficultyLevel.Add(this);
                }
            }
        }

        private bool OmenTriggered()
        {
            return counter == 0;
        }

        private bool OmenAboutToTrigger()
        {
            // True when one step remains before triggering, e.g. counter 2 with TriggerAmount 3.
            return counter == TriggerAmount - 1;
        }

        private Action OmenWithCounterAction(OmenInstance omenInstance)
        {
            return () =>
            {
                // Feedback plays only on the triggering turn and never for difficulty-level omens.
                // The activation itself always runs after 0.6 s.
                if (OmenAboutToTrigger() && !DifficultyLevelOmenData)
                {
                    omenInstance.ActivateOmenFeedback();
                }
                InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance, 0.6f, () =>
                {
                    ActivateOmen();
                    
                    if (!DifficultyLevelOmenData)
                    {
                        omenInstance.UpdateOmenCounter();
                    }
                });
            };
        }

        private Action OmenNoCounterAction(OmenInstance omenInstance)
        {
            return () =>
            {
                // Without a counter, feedback plays every turn, except for difficulty-level omens.
                if (!DifficultyLevelOmenData)
                {
                    omenInstance.ActivateOmenFeedback();
                }
                InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance, 0.6f, () =>
                {
                    ActivateOmen();
                });
            };
        }

        public override void OmenRemoved()
        {
            // The check delegate is removed only if it is present.
            if (startBattleStartEndTurnOmensHandler.StartOfTurnOmenCheckActivateActions.Contains(omenCheckActivationAction))
            {
                startBattleStartEndTurnOmensHandler.StartOfTurnOmenCheckActivateActions.Remove(omenCheckActivationAction);
            }
            
            if (resetBetweenBattles)
            {
                if (!DifficultyLevelOmenData)
                {
                    startBattleStartEndTurnOmensHandler.RestartEndBattleOmens.Remove(omenInstance);
                    // Cleared after removal so the stale instance is not kept.
                    omenInstance = null;
                }
                else
                {
                    startBattleStartEndTurnOmensHandler.RestartEndBattleOmensDifficultyLevel.Remove(this);
                }
            }
        }

        public override string OmenConvertedDescription()
        {
            // With a counter, the every-X-turns template is filled with TriggerAmount. For
            // example, 3 gives text about every 3 turns. Without one, the start-of-your-turn text
            // is used.
            var startTurnText = EnableOmenCounter ? localizationManager.GetLocalizedEveryXTurns() :
                localizationManager.GetLocalizedAtTheStartOfYourTurn(false);
            if (EnableOmenCounter)
            {
                startTurnText = Smart.Format(startTurnText, TriggerAmount);
            }
            var baseDescription = base.OmenConvertedDescription();
            return startTurnText + localizationManager.GetLocalizedSpace() + baseDescription;
        }
    }
}
