/*
 * Over-corrupted omen that keeps the base behaviour and changes only its description. The raw text
 * is filled with a localized phrase for lowering the configured relief effect on that enemy by 1.
 */
using GalreNia.Variables;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "RedemptionFlailOmenData", menuName = "Data/Battle/Omens System/Omen Data/Sothis/RedemptionFlail Omen Data")]
    public class RedemptionFlailOmenData : OnEnemyOverCorruptedOmenData
    {
        [SerializeField] private AfflictionReliefEffect reliefEffect;
        public override string OmenConvertedDescription()
        {
            return GetOverCorruptChantDescription() +
                Smart.Format(GetOmenRawLocalizedDescription(), 
                ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedThenDecreaseThatEnemyEffect(reliefEffect,1));
        }
    }
}
