/*
 * Fire Breath reacts to soul heat changes by starting the blinking feedback on its active instance
 * when soul heat is at or above soulHeatToTrigger, and stopping it otherwise.
 */
using UnityEngine.Localization;

namespace Astrea
{
    using UnityEngine;

    [CreateAssetMenu(fileName = "FireBreathEffect", menuName = "Data/Battle/Effects/Sothis/FireBreath Effect")]
    public class FireBreathEffect : OnSoulHeatHitValueEffects
    {
        /// <summary>
        /// Uses the same threshold as the check in OnSoulHeatHitValue, for callers that only need
        /// the test.
        /// </summary>
        public bool IsSoulHeatOnMinimunToActivate()
        {
            return soulHeat.SoulHeatCounter >= soulHeatToTrigger;
        }

        public override void OnSoulHeatHitValue(PlayerEffects playerEffects)
        {
            if (soulHeat.SoulHeatCounter >= soulHeatToTrigger)
            {
                if (playerEffects.IsEffectActive(this))
                {
                    playerEffects.IsEffectActiveGetEffectInstance(this).PlayBlinkingFeedback();
                }
            }
            else
            {
                if (playerEffects.IsEffectActive(this, false))
                {
                    playerEffects.IsEffectActiveGetEffectInstance(this).StopBlinkingFeedback();
                }
            }
        }
    }
}
