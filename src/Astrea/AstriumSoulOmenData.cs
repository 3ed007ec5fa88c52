/*
 * Reacts to purify that goes past its limit on the player and sentinels. Each reported excess
 * plays the omen feedback, then goes to OmenLogic.ActivateOmen divided by purifyDivider and
 * rounded down, with no battle action or target. The description builds its text from the same
 * divider.
 */
using GalreNia;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "AstriumSoulOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/AstriumSoulOmenData")]
    public class AstriumSoulOmenData : PlayerAndSentinelsExceededPurifyOmenData
    {
        [Header("AstriumSoulOmenData")]
        [SerializeField] private int purifyDivider = 2;
        
        protected override void ExceededPurifyAction(int exceededPurifyAmount, OmenInstance omenInstance)
        {
            omenInstance.EnqueueOmenFeedbackAndPlay();
            // With purifyDivider 2, an excess of 7 gives FloorToInt(3.5) = 3.
            OmenLogic.ActivateOmen(null, Mathf.FloorToInt((float) exceededPurifyAmount / purifyDivider), null, null, CorruptionPurifyModifierEnum.NONE, false);
        }

        public override string OmenConvertedDescription()
        {
            return Smart.Format(GetPurifyReceiveThatExceedDescription(), localizationManager.GetLocalizedWhereX(GetOmenConvertedDescriptionBattleAction().RemoveLast(), false, Smart.Format(GetOmenRawLocalizedDescription(), purifyDivider, localizationManager.GetLocalizedRoundedDown())));
        }
    }
}
