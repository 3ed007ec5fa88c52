/*
 * Omen that reacts when dice are drawn. Initialize registers a delegate with the misc omens
 * handler; the delegate counts drawn dice of the configured tier and activates the omen once per
 * such die. OmenRemoved unregisters the same delegate. When resetBetweenBattles is set, the
 * instance is also registered for end-of-battle restart and dropped on removal.
 */
using Astrea.GameStates;
using NaughtyAttributes;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "OnStatusDiceDrawOmenData", menuName = "Data/Battle/Omens System/Omen Data/Moonie/OnStatusDiceDraw Omen Data")]
    public class OnStatusDiceDrawOmenData : OmenData
    {
        [Header("OnStartOfTurn Omen")]
        [SerializeField] private MiscOmensHandler miscOmensHandler;
        [SerializeField] private DiceTier diceTier;
        [SerializeField] private bool resetBetweenBattles;
        [SerializeField, ShowIf("resetBetweenBattles")] private StartBattleStartEndTurnOmensHandler startBattleStartEndTurnOmensHandler;

        /// <summary>
        /// Kept so OmenRemoved can remove the exact delegate that Initialize added.
        /// </summary>
        private System.Action<List<Dice>> omenAction;
        private OmenInstance omenInstance;

        public override void Initialize(OmenInstance omenInstance)
        {
            // The delegate captures omenInstance, so each registration acts on the instance it was
            // created for.
            omenAction = EnableOmenCounter ? OmenWithCounterAction(omenInstance) : OmenNoCounterAction(omenInstance);
            miscOmensHandler.OnStatusDiceDrawnOmenActions.Add(omenAction);

            if (resetBetweenBattles)
            {
                startBattleStartEndTurnOmensHandler.RestartEndBattleOmens.Add(omenInstance);
                this.omenInstance = omenInstance;
            }
        }

        private System.Action<List<Dice>> OmenWithCounterAction(OmenInstance omenInstance)
        {
            return delegate (List<Dice> diceList)
            {
                int statusDiceAmount = 0;
                for (int i = 0; i < diceList.Count; i++)
                {
                    if (IsStatusDice(diceList[i]))
                    {
                        statusDiceAmount++;
                    }
                }
                // Checked before activating, so the feedback plays once per draw when the
                // inherited counter plus this draw's status dice reaches TriggerAmount. Example:
                // counter 2, TriggerAmount 3, two status dice: 4 >= 3, feedback plays, then two
                // activations follow.
                if(OmenWillTrigger(statusDiceAmount))
                {
                    omenInstance.EnqueueOmenFeedbackAndPlay();
                }

                for (int i = 0; i < diceList.Count; i++)
                {
                    if (IsStatusDice(diceList[i]))
                    {
                        ActivateOmen();
                        omenInstance.UpdateOmenCounter();
                    }
                }
            };
        }

        private bool OmenWillTrigger(int statusDiceAmount)
        {
            return counter + statusDiceAmount >= TriggerAmount;
        }

        private System.Action<List<Dice>> OmenNoCounterAction(OmenInstance omenInstance)
        {
            return delegate (List<Dice> diceList)
            {
                // Feedback plays once per draw if any status die is present; e.g. three status
                // dice give one feedback and three activations.
                bool thisTriggers = false;
                for (int i = 0; i < diceList.Count; i++)
                {
                    if (IsStatusDice(diceList[i]))
                    {
                        thisTriggers = true;
                    }
                }
                if (thisTriggers)
                {
                    omenInstance.EnqueueOmenFeedbackAndPlay();
                }

                for (int i = 0; i < diceList.Count; i++)
                {
                    if (IsStatusDice(diceList[i]))
                    {
                        ActivateOmen();
                    }
                }
            };
        }

        /// <summary>
        /// A die counts as a status die when its tier reference equals diceTier.
        /// </summary>
        private bool IsStatusDice(Dice dice)
        {
            return dice.DiceTier == diceTier;
        }

        public override void OmenRemoved()
        {
            miscOmensHandler.OnStatusDiceDrawnOmenActions.Remove(omenAction);

            if (resetBetweenBattles)
            {
                startBattleStartEndTurnOmensHandler.RestartEndBattleOmens.Remove(omenInstance);
                omenInstance = null;
            }
        }
    }
}
