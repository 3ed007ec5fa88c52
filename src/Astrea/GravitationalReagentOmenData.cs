/*
 * Provides the Astrium-triggered action for this omen. The action runs only while an enemy is
 * active and the game is not in its death state, and only if the configured BattleAction, treated
 * as a DrawAction, can be cast for the player. It then casts the draw for ActionValue, applies the
 * karma action for karmaAmount through karmaOmenLogic and queues feedback. Registration and
 * removal are inherited from AstriumActivatedOmenData.
 */
using GalreNia.Events;
using System;
using Astrea.BattleActions;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "GravitationalReagentOmenData", menuName = "Data/Battle/Omens System/Omen Data/Orion/GravitationalReagent Omen Data")]
    public class GravitationalReagentOmenData : AstriumActivatedOmenData
    {
        //--------------------- Visible private attributes -------------------------------
        [Header("Gravitational Reagent Omen")]
        [SerializeField] CurrentCorruptedAnimals currentCorruptedAnimals;
        /// <summary>
        /// The drawback paired with the draw gain.
        /// </summary>
        [SerializeField] BattleAction karmaAction;
        [SerializeField] int karmaAmount;
        /// <summary>
        /// Logic used only to apply the karma action.
        /// </summary>
        [SerializeField] OmenLogic karmaOmenLogic;

        //-------------------------------------------------------------------------------

        //--------------------- Hidden attributes -------------------------
        //------------------------------------------------------------

        //--------------------MonoBehaviour Callbacks----------------------
        protected override Action GetOmenAction(OmenInstance omenInstance)
        {
            return () =>
            {
                // If no enemy is active or the game is in its death state, the whole trigger is
                // skipped.
                if (currentCorruptedAnimals.IsAnyEnemyActive() && !ReferenceSingleton<GameStateManager>.Instance.IsOnDeathState)
                {
                    // BattleAction must be a DrawAction, or this cast throws. If the cast check
                    // fails, nothing happens: no draw, no karma and no feedback.
                    if (((DrawAction)BattleAction).CheckConditionToBeCasted(false, DiceOwnerEnum.PLAYER)) 
                    {
                        ((DrawAction)BattleAction).CastAmount(ActionValue, null);
                        // Runs only after the draw was cast, so the drawback never applies without
                        // the gain.
                        karmaOmenLogic.ActivateOmen(karmaAction, karmaAmount, null, null);
                        omenInstance.EnqueueOmenFeedbackAndPlay(); 
                    }
                }
            };
        }


        //-------------------------------------------------------------------------------

        //----------------------- Public methods --------------------------------X
        public override string OmenConvertedDescription()
        {
            // The draw text is trimmed with RemoveLast and lowercased so it fits inside the
            // gain-with-drawback pattern.
            string omenConvertedDescritpionBattleActionWithoutLast = GetOmenConvertedDescriptionBattleAction().RemoveLast().LowercaseFirst();

            // The karma text keeps its ending because it closes the sentence.
            string karmaActionDescriptionWithoutLast = karmaAction.GetActionDescription(karmaAmount).LowercaseFirst();

            string gainWithDrawBack = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedGainWithDrawBack();
            // string.Format fills the gain pattern with {0} = draw text and {1} = karma text. That
            // result becomes {1} of the "when triggered" pattern, whose {0} is the Astrium effect
            // name. The base OmenConvertedDescription is not used here.
            return Smart.Format(localizationManager.GetLocalizedWhenTriggered(), astriumEffect.GetEffectName(), string.Format(gainWithDrawBack, omenConvertedDescritpionBattleActionWithoutLast, karmaActionDescriptionWithoutLast));
        }
        //-----------------------------------------------------------------------

        //----------------------- Private methods --
    }
}
