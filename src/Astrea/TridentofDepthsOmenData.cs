/*
 * Trades more wave for less purification on top of a rune-driven base omen. After base
 * initialization it fills CellariusOmensHandler's single TridentOfDepthsWaveOmenAction slot and
 * appends a modifier to the player's final-stage dealt-purify list. OmenRemoved clears the slot
 * and removes that modifier. The description has three lines: the wave bonus, the base text and
 * the purification penalty.
 */
namespace Astrea
{
    using UnityEngine.Localization.SmartFormat;
    using System;
    using UnityEngine;
    using UnityEngine.Localization;

    [CreateAssetMenu(fileName = "TridentofDepthsOmenData", menuName = "Data/Battle/Omens System/Omen Data/Cellarius/TridentofDepthsOmenData")]
    public class TridentofDepthsOmenData : OnNewRuneOmenData
    {
        [Header("Trident of Depths")]
        [SerializeField]
        private CellariusOmensHandler cellariusOmensHandler;

        [SerializeField]
        private PurifyOmensHandler purifyOmensHandler;

        [SerializeField]
        private int additionalWaveAmount;

        [SerializeField]
        private int fewerPurificationAmount;

        [NonSerialized]
        private Func<int, int> waveOmenAction;

        [NonSerialized]
        private Func<int, int> omenAction;

        public override void Initialize(OmenInstance omenInstance)
        {
            base.Initialize(omenInstance);

            // For example, a wave effect of 3 with additionalWaveAmount 2 becomes 5.
            this.waveOmenAction = (int effectAmount) => { return effectAmount + this.additionalWaveAmount; };
            this.cellariusOmensHandler.TridentOfDepthsWaveOmenAction = this.waveOmenAction;

            // Applied at the final stage of dealt purification: 5 with fewerPurificationAmount 2
            // becomes 3. Nothing here stops the result from going below zero.
            this.omenAction = (int purifyAmount) => { return purifyAmount - this.fewerPurificationAmount; };
            this.purifyOmensHandler.OnPlayerDealPurifyFinalModifierOmenActions.Add(this.omenAction);
        }

        public override void OmenRemoved()
        {
            this.cellariusOmensHandler.TridentOfDepthsWaveOmenAction = null;
            this.purifyOmensHandler.OnPlayerDealPurifyFinalModifierOmenActions.Remove(this.omenAction);
        }

        public override string OmenConvertedDescription()
        {
            return $"{Smart.Format(this.GetOmenRawLocalizedDescription(), this.additionalWaveAmount)}\n{base.OmenConvertedDescription()}\n{Smart.Format(this.localizationManager.GetLocalizedString("YouDealLessPurification"), this.fewerPurificationAmount)}";
        }
    }
}
