/*
 * Omen that softens large corruption hits on the player. While active, it installs a
 * final-modifier function on the misc omens handler, and removal clears it.
 */
using GalreNia.Variables;
using System;
using UnityEngine;
using UnityEngine.Localization;

namespace Astrea
{
    [CreateAssetMenuAttribute(fileName = "MartyrPuppetOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/MartyrPuppet Omen Data")]
    public class MartyrPuppetOmenData : OmenData
    {
        [SerializeField] private MiscOmensHandler miscOmensHandler;

        private Func<int, int> omenAction;

        public override void Initialize(OmenInstance omenInstance)
        {
            // Amounts below ActionValue pass unchanged; at or above it the omen plays feedback and
            // takes off one point, never below zero. With ActionValue 3: 2 stays 2, 3 becomes 2, 5
            // becomes 4.
            omenAction = (corruptAmount) =>
            {
                if (corruptAmount < ActionValue)
                {
                    return corruptAmount;
                }
                else
                {
                    omenInstance.EnqueueOmenFeedbackAndPlay();
                    return Mathf.Max(corruptAmount - 1, 0);
                }
            };
            // Assignment replaces any modifier already set on the handler.
            miscOmensHandler.OnPlayerCorruptedFinalModifierOmenAction = omenAction;

        }

        public override void OmenRemoved()
        {
            miscOmensHandler.OnPlayerCorruptedFinalModifierOmenAction = null;
        }
    }
}
