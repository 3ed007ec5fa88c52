/*
 * Installs two callbacks on the Orion handler. HeartFragmentMovingAction removes the
 * hypersensitive aura from the player when the selected star ability is the Devotion Orb;
 * otherwise it activates this omen's effect only if that aura is absent.
 * HeartFragmentStartOfBattleAction, for any ability other than the Devotion Orb, starts the omen's
 * feedback and then activates the effect after a delay. OmenRemoved clears both slots.
 */
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;

namespace Astrea
{
    [CreateAssetMenu(fileName = "HeartFragmentOmenData", menuName = "Data/Battle/Omens System/Omen Data/Orion/HeartFragment Omen Data")]
    public class HeartFragmentOmenData : OmenData
    {
        //--------------------- Visible private attributes -------------------------------
        [Header("Freeze Debt Omen")]
        [SerializeField] StarAbilityReference starAbilityReference;
        /// <summary>
        /// Compared by reference with starAbilityReference.Value in both callbacks.
        /// </summary>
        [SerializeField] DevotionOrbStarAbility devotionOrbStarAbility;
        [SerializeField] OrionOmensHandler orionOmensHandler;
        /// <summary>
        /// The effect checked and removed on the player's UnitEffects.
        /// </summary>
        [SerializeField] Effect hypersensitiveAuraEffect;
        //-------------------------------------------------------------------------------

        //--------------------- Hidden attributes -------------------------
        //------------------------------------------------------------

        //--------------------MonoBehaviour Callbacks----------------------

        //-------------------------------------------------------------------------------

        //----------------------- Public methods --------------------------------X

        public override void Initialize(OmenInstance omenInstance)
        {
            orionOmensHandler.HeartFragmentMovingAction = () =>
            {
                // Fetched on each call rather than cached, so it follows whatever PlayerGameObject
                // the battle handler holds at that moment.
                UnitEffects playerUnitEffects = ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<UnitEffects>();
                // With the Devotion Orb selected, the only result is removing the aura;
                // ActivateOmen is not called.
                if (starAbilityReference.Value == devotionOrbStarAbility)
                {
                   playerUnitEffects.RemoveEffect(hypersensitiveAuraEffect);
                }
                else if (!playerUnitEffects.IsEffectActive(hypersensitiveAuraEffect))
                {
                    // Reached only when another ability is selected and the aura is not on the
                    // player; if the aura is present, nothing happens.
                    ActivateOmen(null);
                }
                
            };

            orionOmensHandler.HeartFragmentStartOfBattleAction = () =>
            {
                // With the Devotion Orb selected, the start of battle does nothing.
                if (starAbilityReference.Value != devotionOrbStarAbility)
                {
                    // Uses ActivateOmenFeedback directly rather than the queue that the other
                    // callbacks use.
                    omenInstance.ActivateOmenFeedback();
                    // ActivateOmen is deferred through CoroutineHandler.Invoke with 0.6 instead of
                    // running in the same call as the feedback.
                    ReferenceSingleton<GalreNia.CoroutineHandler>.Instance.Invoke(0.6f, () =>
                    {
                        ActivateOmen(null);
                    });
                }
            };
        }


        public override void OmenRemoved()
        {
            orionOmensHandler.HeartFragmentMovingAction = null;
            // Both slots are cleared so neither callback outlives the omen.
            orionOmensHandler.HeartFragmentStartOfBattleAction = null;
        }

        //-----------------------------------------------------------------------

        //----------------------- Private methods --
    }
}
