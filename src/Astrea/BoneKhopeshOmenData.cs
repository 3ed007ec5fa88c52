/*
 * Puts one callback in the Sothis handler's BoneKhopeshOmenAction slot. The callback receives a
 * Soul Heat counter value and reacts only when it equals soulHeat5Counter or soulHeat10Counter. At
 * either threshold it queues feedback and then either grants extra draw dice, if a concentration
 * flag was set from outside, or casts the draw action. The 5 threshold also casts
 * soulHeat5BattleAction every time. The flags are consumed on their first use, and OmenRemoved
 * empties the slot.
 */
using System;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "BoneKhopeshOmenData", menuName = "Data/Battle/Omens System/Omen Data/Sothis/BoneKhopeshOmenData")]
    public class BoneKhopeshOmenData : OmenData
    {
        //--------------------- Visible private attributes -------------------------------
        [Header("Bone Khopesh Omen")]
        [SerializeField] SothisOmensHandler sothisOmensHandler;

        [Header("Soul Heat 10")]
        [SerializeField] Astrea.BattleActions.DrawAction soulHeat10BattleAction;
        /// <summary>
        /// Drives the draw action at both thresholds. The soul-heat-5 path reuses it too.
        /// </summary>
        [SerializeField] OmenLogic soulHeat10OmenLogic;
        [SerializeField] int soulHeat10Value;
        /// <summary>
        /// Compared with ==, so the callback must receive exactly this value for the 10 branch to
        /// run.
        /// </summary>
        [SerializeField] int soulHeat10Counter;

        [Header("Soul Heat + Concentration Work Around")]
        [SerializeField] PlayerDiceHolder playerDiceHolder;
        /// <summary>
        /// Set by ConcentrationEffectSoulHeat10Triggered and cleared the first time the 10
        /// threshold is hit. It is NonSerialized, so it is not saved with the asset.
        /// </summary>
        [NonSerialized] bool concentrationEffectSoulHeat10Trigger = false;

        [Header("Soul Heat 5")]
        [SerializeField] Astrea.BattleActions.BattleAction soulHeat5BattleAction;
        [SerializeField] OmenLogic soulHeat5OmenLogic;
        [SerializeField] int soulHeat5Value;
        /// <summary>
        /// Compared with ==, in the same way as the 10 counter.
        /// </summary>
        [SerializeField] int soulHeat5Counter;
        /// <summary>
        /// Draw amount used at the 5 threshold when no concentration flag is set.
        /// </summary>
        [SerializeField] int soulHeat5SecondActionValue;
        [NonSerialized] bool concentrationEffectSoulHeat5Trigger = false;

        public int SoulHeat10Counter { get => soulHeat10Counter; }
        /// <summary>
        /// Makes the next 10-threshold hit grant 2 draw dice instead of casting the draw.
        /// </summary>
        public void ConcentrationEffectSoulHeat10Triggered() { concentrationEffectSoulHeat10Trigger = true; }

        public int SoulHeat5Counter { get => soulHeat5Counter; }
        /// <summary>
        /// Makes the next 5-threshold hit grant 1 draw die instead of casting the draw.
        /// </summary>
        public void ConcentrationEffectSoulHeat5Triggered() { concentrationEffectSoulHeat5Trigger = true; }


        //-------------------------------------------------------------------------------

        //--------------------- Hidden attributes -------------------------
        //------------------------------------------------------------

        //--------------------MonoBehaviour Callbacks----------------------

        //-------------------------------------------------------------------------------

        //----------------------- Public methods --------------------------------X

        public override void Initialize(OmenInstance omenInstance)
        {
            // Both flags are reset on every Initialize, so a flag left on the asset from earlier
            // use does not carry over.
            concentrationEffectSoulHeat10Trigger = false;
            concentrationEffectSoulHeat5Trigger = false;

            // This is a plain assignment, so a later Initialize replaces the earlier closure in
            // the single slot.
            sothisOmensHandler.BoneKhopeshOmenAction = (int soulHeatCounter) =>
            {
                // The 5 check comes first, so if both counters were set to the same value, only
                // this branch runs.
                if (soulHeatCounter == soulHeat5Counter)
                {
                    omenInstance.EnqueueOmenFeedbackAndPlay();
                    
                    // With the flag set, the draw is replaced by a +1 draw-dice modifier.
                    // Otherwise the soul-heat-10 logic and draw action are reused with
                    // soulHeat5SecondActionValue as the amount.
                    if (concentrationEffectSoulHeat5Trigger)
                    {
                        playerDiceHolder.ModifyDrawDicesAmountModifier(1);
                        // Cleared here so the concentration bonus applies to one trigger only.
                        concentrationEffectSoulHeat5Trigger = false;
                    }
                    else
                        soulHeat10OmenLogic.ActivateOmen(soulHeat10BattleAction, soulHeat5SecondActionValue, null, null, CorruptionPurifyModifierEnum.NONE, false);

                    // Runs in both cases of the flag check, with CANTBEINCREASEDCORRUPTION,
                    // whereas the draws above use NONE.
                    soulHeat5OmenLogic.ActivateOmen(soulHeat5BattleAction, soulHeat5Value, null, null, CorruptionPurifyModifierEnum.CANTBEINCREASEDCORRUPTION, false);
                }
                else if (soulHeatCounter == soulHeat10Counter)
                {
                    omenInstance.EnqueueOmenFeedbackAndPlay();
                    
                    if (concentrationEffectSoulHeat10Trigger)
                    {
                        // Grants +2 here, against +1 at the lower threshold.
                        playerDiceHolder.ModifyDrawDicesAmountModifier(2);
                        concentrationEffectSoulHeat10Trigger = false;
                    }
                    else
                        soulHeat10OmenLogic.ActivateOmen(soulHeat10BattleAction, soulHeat10Value, null, null, CorruptionPurifyModifierEnum.NONE, false);
                }
            };
        }


        public override void OmenRemoved()
        {
            // Once the slot is emptied, the handler can no longer call back into this asset.
            sothisOmensHandler.BoneKhopeshOmenAction = null;
        }

        public override string OmenConvertedDescription()
        {
            string omenRawLocalizedDescription = GetOmenRawLocalizedDescription();
            // Lowercased so the text can sit mid-sentence in the localized pattern.
            string soulHeat10OmenText = soulHeat10BattleAction.GetActionDescription(soulHeat10Value).LowercaseFirst();
            // Describes the same draw action with the soul-heat-5 amount and drops a trailing dot
            // or comma, so the second action can follow it in one sentence.
            string soulHeat10OmenTextWithoutLast = soulHeat10BattleAction.GetActionDescription(soulHeat5SecondActionValue).LowercaseFirst().RemoveLastIfDotOrComma();
            // Builds three lines. The raw description takes {0} = soulHeat10Counter and {1} = the
            // 10 text. BoneKhopesh_DAnd takes {0} = soulHeat5Counter, {1} = the trimmed draw text
            // and {2} = the soul-heat-5 action text. The last line is the note about corruption
            // not being increased.
            return Smart.Format(omenRawLocalizedDescription, soulHeat10Counter, soulHeat10OmenText) + "\n" + Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("BoneKhopesh_DAnd"), soulHeat5Counter, soulHeat10OmenTextWithoutLast, soulHeat5BattleAction.GetActionDescription(soulHeat5Value).LowercaseFirst()) + "\n" + localizationManager.GetLocalizedCorruptionNotIncreasedByCorruptionModifier();
        }

        //-----------------------------------------------------------------------

        //----------------------- Private methods --
    }
}
