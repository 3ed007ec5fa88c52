/*
 * Sets one of two discount amounts in MiscOmensHandler to ActionValue while the omen is held, and
 * resets it to zero on removal.
 */
namespace Astrea
{
    using UnityEngine;

    [CreateAssetMenu(fileName = "MeissasSaiphGiftOmenData", menuName = "Data/Battle/Omens System/Omen Data/Event/MeissasSaiphGift Omen Data")]
    public class MeissasSaiphGiftOmenData : OmenData
    {
        [Header("MeissasSaiphGift")]
        [SerializeField]
        private MiscOmensHandler miscOmensHandler;

        [SerializeField]
        private bool meissaGift;

        public override void Initialize(OmenInstance omenInstance)
        {
            // meissaGift chooses the slot. It must have the same value at removal as at
            // Initialize, or the other slot is the one reset to 0.
            if (this.meissaGift == true)
            {
                this.miscOmensHandler.MeissasGiftDiscountAmount = this.ActionValue;
            }
            else
            {
                this.miscOmensHandler.SaiphsGiftDiscountAmount = this.ActionValue;
            }
        }

        public override void OmenRemoved()
        {
            if (this.meissaGift == true)
            {
                this.miscOmensHandler.MeissasGiftDiscountAmount = 0;
            }
            else
            {
                this.miscOmensHandler.SaiphsGiftDiscountAmount = 0;
            }
        }
    }
}
