/*
 * Registers two Orion handler callbacks. MirrorOfThoughtOmenAction activates this omen's effect
 * only while the selected star ability is the Karmic Orb.
 * OnDeactivatingKarmicOrbMirrorOfThoughtOmenAction removes the Penitence Burst effect from the
 * player. OmenRemoved clears only the first slot, so the second stays assigned after removal. The
 * description feeds the base text and a lose-all-effect line into the raw pattern.
 */
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "MirrorOfThoughtOmenData", menuName = "Data/Battle/Omens System/Omen Data/Orion/MirrorOfThought Omen Data")]
    public class MirrorOfThoughtOmenData : OmenData
    {
        //--------------------- Visible private attributes -------------------------------
        [Header("Freeze Debt Omen")]
        [SerializeField] StarAbilityReference starAbilityReference;
        /// <summary>
        /// Compared by reference with starAbilityReference.Value.
        /// </summary>
        [SerializeField] KarmicOrbStarAbility KarmicOrbStarAbility;
        [SerializeField] OrionOmensHandler orionOmensHandler;
        /// <summary>
        /// Removed from the player by the deactivation callback and named in the description.
        /// </summary>
        [SerializeField] PenitenceBurstEffect penitenceBurstEffect;
        //-------------------------------------------------------------------------------

        //--------------------- Hidden attributes -------------------------
        //------------------------------------------------------------

        //--------------------MonoBehaviour Callbacks----------------------

        //-------------------------------------------------------------------------------

        //----------------------- Public methods --------------------------------X

        public override void Initialize(OmenInstance omenInstance)
        {
            orionOmensHandler.MirrorOfThoughtOmenAction = () =>
            {
                // With any other ability selected, the callback does nothing.
                if (starAbilityReference.Value == KarmicOrbStarAbility)
                {
                    ActivateOmen(null);
                }
            };

            orionOmensHandler.OnDeactivatingKarmicOrbMirrorOfThoughtOmenAction = () =>
            {
                // Looks up the player's UnitEffects at call time and removes penitenceBurstEffect,
                // passing true as the second argument.
                ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<UnitEffects>().RemoveEffect(penitenceBurstEffect, true);
            };

        }

        public override void OmenRemoved()
        {
            // Only this slot is cleared; OnDeactivatingKarmicOrbMirrorOfThoughtOmenAction is left
            // as set.
            orionOmensHandler.MirrorOfThoughtOmenAction = null;
        }

        public override string OmenConvertedDescription()
        {
            // The base description becomes {0} of the raw pattern.
            string otherOmensString = base.OmenConvertedDescription();

            string loseAllEffectLocalizedText = localizationManager.GetLocalizedLoseAllEffect(penitenceBurstEffect);
            // {1} is the lose-all-effect text for penitenceBurstEffect, lowercased to sit
            // mid-sentence.
            return Smart.Format(GetOmenRawLocalizedDescription(), otherOmensString, loseAllEffectLocalizedText.LowercaseFirst());
        }

        //-----------------------------------------------------------------------

        //----------------------- Private methods --
    }
}
