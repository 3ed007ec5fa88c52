/*
 * Reacts to each played die: when the die's tier is in the configured list, it casts the hex
 * action for the effect's stack and then flashes its icon with VFX, plus SFX when VFX is enabled.
 * The description names the tier only when exactly one is configured.
 */
using Astrea.BattleActions;
using Random = UnityEngine.Random;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;
using System.Collections.Generic;

namespace Astrea
{
    [CreateAssetMenuAttribute(fileName = "NecroticPresenceEffect", menuName = "Data/Battle/Effects/Enemy/NecroticPresence Effect")]
    public class NecroticPresenceEffect : Effect
    {
        [Header("Action Specifics")]
        [SerializeField]
        private HexAction hexAction;
        [SerializeField]
        private List<DiceTier> diceTierToGainParalyzedDie;
        protected override string GetEffectDescriptionWithAmount(int amount, GameObject effectOwner)
        {
            string diceTierDescription = "";
            // With exactly one tier the text names that tier and its die; with zero or several it
            // falls back to the asset's localized description.
            if (diceTierToGainParalyzedDie.Count == 1)
            {
                diceTierDescription = diceTierToGainParalyzedDie.First().GetLocalizedDiceTierWithDie();
            }
            else
            {
                diceTierDescription = GetLocalizedDescription();
            }

            string description = Smart.Format(localizationManager.GetLocalizedWheneverYouPlayA(), diceTierDescription);
            
            // Appends the hex action's text for the current stack, joined with a localized space
            // and lower-cased at the start.
            description += localizationManager.GetLocalizedSpace() + hexAction.GetActionDescription(amount).LowercaseFirst();

            return description;
        }

        public override int ActivateEffectWithSpecificDice(int effectAmount, GameObject effectOwner, Dice dice)
        {
            bool shouldActivate = false;
            if (diceTierToGainParalyzedDie.Contains(dice.DiceTier))
            {
                // The hex is cast with the full stack amount, for example 2 stacks cast a hex of
                // 2.
                hexAction.CastAmount(effectAmount, effectOwner);
                shouldActivate = true;
            }

            if (shouldActivate)
            {
                effectOwner.GetComponent<UnitEffects>().IsEffectActive(this, true, true);
                SpawnVFX(4f);
                if (IsVFXEnabled())
                {
                    PlayEffectActivationSFX();
                }
            }

            // The stack is never consumed by a trigger.
            return effectAmount;
        }
    }
}
