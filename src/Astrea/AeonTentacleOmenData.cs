/*
 * Raises a max-hearts event with heartsAmount when the omen is set up. On removal it raises the
 * event again with the current character's StartingHearts. Both steps run after the start-of-turn
 * base class has done its own setup or teardown. The description appends this omen's localized
 * text and the heart chant text taken from a separate ModifyHeartWithEffectOmenData asset.
 */
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.UIElements;

namespace Astrea
{
    [CreateAssetMenu(fileName = "AeonTentacleOmenData", menuName = "Data/Battle/Omens System/Omen Data/Orion/AeonTentacle Omen Data")]
    public class AeonTentacleOmenData : OnStartOfTurnOmenData
    {
        //--------------------- Visible private attributes -------------------------------
        [Header("Uncanny Candle")]
        [SerializeField] GalreNia.Events.IntEvent OnModifyMaxHearts;
        /// <summary>
        /// Sent as the int payload of OnModifyMaxHearts during Initialize.
        /// </summary>
        [SerializeField] int heartsAmount = default;
        [SerializeField] PlayerData playerData;
        /// <summary>
        /// Used only to build the description; its chant text forms the last line.
        /// </summary>
        [SerializeField] ModifyHeartWithEffectOmenData modifyHeartWithEffectOmenData;
        //-------------------------------------------------------------------------------
        //-------------------------------------------------------------------------------

        //----------------------- Public methods --------------------------------X

        public override void Initialize(OmenInstance omenInstance)
        {
            base.Initialize(omenInstance);
            // Raised after base.Initialize, so the start-of-turn setup is already in place when
            // listeners react.
            OnModifyMaxHearts.Raise(heartsAmount);
        }

        public override void OmenRemoved()
        {
            base.OmenRemoved();
            // The value comes from the player's current character at removal time, not from
            // anything stored at Initialize.
            OnModifyMaxHearts.Raise(playerData.CurrentCharacter.StartingHearts);
        }

        public override string OmenConvertedDescription()
        {
            // Three newline-separated parts: the base description, this omen's raw localized text,
            // then the chant text.
            return base.OmenConvertedDescription() + "\n" + GetOmenRawLocalizedDescription() + "\n" + modifyHeartWithEffectOmenData.GetModifyHeartsChantLocalizedDescription();
        }
        //-----------------------------------------------------------------------

        //----------------------- Private methods --
    }
}
