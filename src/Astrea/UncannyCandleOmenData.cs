/*
 * Rune omen that also sets the player's max hearts while active. It restores the character's
 * starting hearts on removal and borrows ModifyHeartWithEffectOmenData's chant text for its
 * description.
 */
using GalreNia.Events;
using GalreNia.Variables;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenuAttribute(fileName = "UncannyCandleOmenData", menuName = "Data/Battle/Omens System/Omen Data/Moonie/UncannyCandle Omen Data")]
    public class UncannyCandleOmenData : OnNewRuneOmenData
    {
        [Header("Uncanny Candle")]
        [SerializeField] private IntEvent OnModifyMaxHearts;
        [SerializeField] private int heartsAmount;
        [SerializeField] private PlayerData playerData;
        /// <summary>
        /// Used only to fetch the shared heart chant string.
        /// </summary>
        [SerializeField] private ModifyHeartWithEffectOmenData modifyHeartWithEffectOmenData;

        public override void Initialize(OmenInstance omenInstance)
        {

            // The rune change runs first and the heart event follows, the reverse of
            // ModifyHeartWithEffectOmenData.
            base.Initialize(omenInstance);
            OnModifyMaxHearts.Raise(heartsAmount);
        }

        public override void OmenRemoved()
        {
            base.OmenRemoved();
            // Restores the character's starting hearts, not whatever maximum was held before this
            // omen.
            OnModifyMaxHearts.Raise(playerData.CurrentCharacter.StartingHearts);
        }

        public override string OmenConvertedDescription()
        {
            return base.OmenConvertedDescription()
            + "\n" + modifyHeartWithEffectOmenData.GetModifyHeartsChantLocalizedDescription();
        }

    }
}
