/*
 * A convert omen that activates once for each die converted, until its counter reaches zero. Then
 * it marks itself used, hides its counter and plays feedback. The instance is enrolled in the
 * start-turn restart list while held and taken out again on removal.
 */
using System;
using System.Collections.Generic;
using GalreNia;
using GalreNia.Variables;
using Febucci.UI.Core;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "DualityDegreeOmenData", menuName = "Data/Battle/Omens System/Omen Data/Moonie/DualityDegreeOmenData")]
    public class DualityDegreeOmenData : ConvertOmenData
    {
        [Header("DualityDegreeOmenData")]
        [SerializeField]
        private StartBattleStartEndTurnOmensHandler startBattleStartEndTurnOmensHandler;
        /// <summary>
        /// Not serialized into the asset. It is stored so OmenRemoved can remove the same instance
        /// from the restart list.
        /// </summary>
        [NonSerialized]
        private OmenInstance omenInstance;

        public override void Initialize(OmenInstance omenInstance)
        {
            base.Initialize(omenInstance);
            
            // Enrolled after base.Initialize, which runs the convert omen's own setup.
            startBattleStartEndTurnOmensHandler.RestartStartTurnOmens.Add(omenInstance);
            this.omenInstance = omenInstance;
        }

        protected override Action<List<DiceInstance>> InitializeOmenAction(OmenInstance omenInstance)
        {
            return diceInstances =>
            {
                // Once used, further conversions are ignored for as long as AlreadyUsed stays
                // true.
                if (AlreadyUsed) return;

                // The count is captured now, so the delayed loop uses the number of dice converted
                // at call time.
                var diceConvertedAmount = diceInstances.Count;

                // The activations run after 10 frames on the shared coroutine handler.
                InvokeAlternatives.InvokeAfterMultipleFrames(ReferenceSingleton<CoroutineHandler>.Instance, 10, () =>
                {
                    for (var i = 0; i < diceConvertedAmount; i++)
                    {
                        ActivateOmen();

                        // If the counter is 0 after an activation, the loop stops. For example,
                        // with 3 dice converted and counter 0 after the second activation, the
                        // third die does not activate.
                        if (counter == 0)
                        {
                            ToggleAlreadyUsed(true);
                            omenInstance.ToggleOmenCounter(false);
                            omenInstance.EnqueueOmenFeedbackAndPlay();
                            break;
                        }
                    }

                    // The counter display is refreshed only while the omen has not finished.
                    if (!AlreadyUsed)
                    {
                        omenInstance.UpdateOmenCounter();
                    }
                });
            };
        }

        public override void OmenRemoved()
        {
            base.OmenRemoved();
            startBattleStartEndTurnOmensHandler.RestartStartTurnOmens.Remove(omenInstance);
        }
    }
}
