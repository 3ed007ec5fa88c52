/*
 * Combines the start-of-battle behavior of its base class with a callback in the Sothis handler's
 * GoddessCartoucheOmenAction slot. That callback applies reliefDefaultEffectAction for
 * reliefAmount through the area-enemy logic and then queues feedback. Initialize sets the slot
 * before the base setup, and OmenRemoved clears it before the base teardown. The description puts
 * the cartouche text first and the base text on the next line.
 */
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Localization;

namespace Astrea
{
    [CreateAssetMenu(fileName = "GoddessCartoucheOmenData", menuName = "Data/Battle/Omens System/Omen Data/Sothis/GoddessCartoucheOmenData")]
    public class GoddessCartoucheOmenData : OnStartOfBattleOmenData
    {
        //--------------------- Visible private attributes -------------------------------
        [Header("Goddess Cartouche Omen")]
        [SerializeField] SothisOmensHandler sothisOmensHandler;
        /// <summary>
        /// The same action both applies the relief and provides its description.
        /// </summary>
        [SerializeField] Astrea.BattleActions.ReliefDefaultEffectAction reliefDefaultEffectAction;
        [SerializeField] BattleActionAreaEnemyOmenLogic battleActionAreaEnemyOmenLogic;
        /// <summary>
        /// Passed as the amount to the area logic and to the description, so the two always agree.
        /// </summary>
        [SerializeField] int reliefAmount;
        //-------------------------------------------------------------------------------

        //--------------------- Hidden attributes -------------------------
        //------------------------------------------------------------

        //--------------------MonoBehaviour Callbacks----------------------

        //-------------------------------------------------------------------------------

        //----------------------- Public methods --------------------------------X

        public override void Initialize(OmenInstance omenInstance)
        {
            sothisOmensHandler.GoddessCartoucheOmenAction = () =>
            {
                // Applies relief through the area logic with CorruptionPurifyModifierEnum.NONE
                // before any feedback.
                battleActionAreaEnemyOmenLogic.ActivateOmen(reliefDefaultEffectAction, reliefAmount, null, null, CorruptionPurifyModifierEnum.NONE, false);
                omenInstance.EnqueueOmenFeedbackAndPlay();
            };
            // Mirrors OmenRemoved: this class's slot is set first here and cleared first there.
            base.Initialize(omenInstance);
        }


        public override void OmenRemoved()
        {
            // Emptied before base teardown so the handler cannot call this closure after removal
            // begins.
            sothisOmensHandler.GoddessCartoucheOmenAction = null;
            base.OmenRemoved();
        }

        public override string OmenConvertedDescription()
        {
            // Looks up omenIDDescription directly, because the base description is appended
            // separately at the end.
            string omenConvertedDescritpion = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(omenIDDescription);
            string goddessCartroucheActionDescription = reliefDefaultEffectAction.GetActionDescription(reliefAmount).LowercaseFirst();
            // Result: cartouche text, a localized space, the lowercased relief text, a newline,
            // then the base text.
            return omenConvertedDescritpion + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace() + goddessCartroucheActionDescription + "\n" + base.OmenConvertedDescription();
        }


        //-----------------------------------------------------------------------

        //----------------------- Private methods --
    }
}
