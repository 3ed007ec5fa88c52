/*
 * Variant of the corrupt-affliction omen that registers in the Sothis handler's list of
 * multiple-times actions. Its closure has no used flag, so it fires on every report that meets the
 * minimum, playing feedback and activating against the given enemy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization;

namespace Astrea
{
    [CreateAssetMenu(fileName = "OnPlayerCorruptAfflictionMultipleTimesOmenData", menuName = "Data/Battle/Omens System/Omen Data/Sothis/OnPlayerCorruptAfflictionMultipleTimes Omen Data")]
    public class OnPlayerCorruptAfflictionMultipleTimesOmenData : OnPlayerCorruptAfflictionOmenData
    {
        private System.Action<GameObject, int> omenAction;
        public override void Initialize(OmenInstance omenInstance)
        {
            omenAction = (enemyTarget, corruptAfflictionAmount) =>
            {
                // With a minimum of 3, amounts of 3 and 5 activate and 2 does nothing.
                if (IsMinimunCorruptAmount(corruptAfflictionAmount))
                {
                    omenInstance.EnqueueOmenFeedbackAndPlay();
                    ActivateOmen(enemyTarget);
                }
            };
            // The stored field lets OmenRemoved remove this exact delegate.
            sothisOmensHandler.OnPlayerCorruptAfflictionMultipleTimesOmenActions.Add(omenAction);
        }

        public override void OmenRemoved()
        {
            sothisOmensHandler.OnPlayerCorruptAfflictionMultipleTimesOmenActions.Remove(omenAction);
        }
    }
}
