/*
 * Ancient Helm adds up purify amounts reported by the Cellarius handler and fires its action once,
 * when the running total lands exactly on TriggerAmount. Initialize adds the instance to the
 * start-of-turn restart list and installs a closure in the handler's single AncientHelmOmenAction
 * slot. OmenRemoved undoes both steps. The counter and the AlreadyUsed flag belong to the base
 * OmenData.
 */
using System.Collections.Generic;
using UnityEngine;
using Astrea.BattleActions;

namespace Astrea
{
    [CreateAssetMenu(fileName = "AncientHelmOmenData", menuName = "Data/Battle/Omens System/Omen Data/Cellarius/AncientHelmOmenData")]
    public class AncientHelmOmenData : OmenData
    {
        [Header("Ancient Helm")]
        [SerializeField]
        private StartBattleStartEndTurnOmensHandler startBattleStartEndTurnOmensHandler;
        [SerializeField]
        private CellariusOmensHandler cellariusOmensHandler;
        [System.NonSerialized]
        private OmenInstance omenInstance;
        protected System.Action<int> omenAction;
        public override void Initialize(OmenInstance omenInstance)
        {
            startBattleStartEndTurnOmensHandler.RestartStartTurnOmens.Add(omenInstance);
            this.omenInstance = omenInstance;

            // With TriggerAmount 5, purifies of 2 and then 3 reach 5 exactly, so the omen fires
            // and locks. Purifies of 4 and then 3 jump to 7, so the omen locks without firing.
            omenAction = (purifyAmount) =>
            {
                if (AlreadyUsed)
                {
                    return;
                }
                counter += purifyAmount;
                if (counter == TriggerAmount)
                {
                    omenInstance.EnqueueOmenFeedbackAndPlay();
                    ActivateOmenWithoutCounter();
                    AlreadyUsed = true;
                    omenInstance.ToggleOmenCounter(false);
                }
                else if (counter >= TriggerAmount)
                {
                    // Overshooting the trigger ends the omen for this cycle without activating it.
                    AlreadyUsed = true;
                    omenInstance.ToggleOmenCounter(false);
                }
                // The on-screen counter is refreshed only while the omen is still pending.
                if (!AlreadyUsed)
                {
                    omenInstance.UpdateOmenCounter();
                }
            };
            // Assignment replaces any delegate already in the slot; it does not add to a list.
            cellariusOmensHandler.AncientHelmOmenAction = omenAction;
        }

        public override void OmenRemoved()
        {
            startBattleStartEndTurnOmensHandler.RestartStartTurnOmens.Remove(omenInstance);
            cellariusOmensHandler.AncientHelmOmenAction = null;
        }

        public override string OmenConvertedDescription()
        {
            var rawDescription = GetOmenRawLocalizedDescription();
            var actionText = BattleAction.GetActionDescription(ActionValue);
            // TriggerAmount fills the first argument. The action text passes through
            // LowercaseFirst and RemoveLast so it can sit inside the raw sentence.
            return rawDescription.Smart(TriggerAmount, actionText.LowercaseFirst().RemoveLast());
        }
    }
}
