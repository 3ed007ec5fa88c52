/*
 * A start-of-turn omen that inherits its activation unchanged. Its description puts the raw
 * localized text first and the inherited start-of-turn description on the next line.
 */
using UnityEngine;
using UnityEngine.Localization;
using GalreNia;

namespace Astrea
{
    [CreateAssetMenu(fileName = "LacertianScepterOmenDataStartOfTurn", menuName = "Data/Battle/Omens System/Omen Data/Hevelius/LacertianScepterOmenDataStartOfTurn")]
    public class LacertianScepterOmenDataStartOfTurn : OnStartOfTurnOmenData
    {
        public override string OmenConvertedDescription()
        {
            return GetOmenRawLocalizedDescription() + "\n" + base.OmenConvertedDescription();
        }
    }
}
