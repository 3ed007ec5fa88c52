/*
 * Golden Tooth runs its action each time the Cellarius handler reports a virtue play. Once the
 * base counter reaches zero, it locks. Initialize keeps the instance, adds it to the start-of-turn
 * restart list and sets the handler's single OnPlayerPlayVirtueOmenAction slot. OmenRemoved calls
 * the base and clears both.
 */
using System.Collections.Generic;
using UnityEngine;
using Astrea.BattleActions;

namespace Astrea
{
    [CreateAssetMenu(fileName = "GoldenToothOmenData", menuName = "Data/Battle/Omens System/Omen Data/Cellarius/GoldenToothOmenData")]
    public class GoldenToothOmenData : OmenData
    {
        [Header("GoldenToothOmenData")]
        [SerializeField]
        private StartBattleStartEndTurnOmensHandler startBattleStartEndTurnOmensHandler;
        [SerializeField]
        private CellariusOmensHandler cellariusOmensHandler;
        [System.NonSerialized]
        private OmenInstance omenInstance;
        public override void Initialize(OmenInstance omenInstance)
        {
            this.omenInstance = omenInstance;
            startBattleStartEndTurnOmensHandler.RestartStartTurnOmens.Add(omenInstance);
            cellariusOmensHandler.OnPlayerPlayVirtueOmenAction = OmenAction(omenInstance);
        }

        protected System.Action OmenAction(OmenInstance omenInstance)
        {
            return () =>
            {
                if (AlreadyUsed)
                {
                    return;
                }
                // counter is read right after ActivateOmen, so a value of zero reached during that
                // call locks the omen on the same play.
                ActivateOmen();
                if (counter == 0)
                {
                    // Locking hides the counter and plays the feedback once, on the final
                    // activation.
                    ToggleAlreadyUsed(true);
                    omenInstance.ToggleOmenCounter(false);
                    omenInstance.EnqueueOmenFeedbackAndPlay();
                }
                if (!AlreadyUsed)
                {
                    // Plays before the last one only refresh the displayed counter.
                    omenInstance.UpdateOmenCounter();
                }
            };
        }

        public override void OmenRemoved()
        {
            base.OmenRemoved();
            startBattleStartEndTurnOmensHandler.RestartStartTurnOmens.Remove(omenInstance);
            cellariusOmensHandler.OnPlayerPlayVirtueOmenAction = null;
        }
    }
}
