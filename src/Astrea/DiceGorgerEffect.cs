/*
 * A battle effect asset whose stack counts down each activation and is refilled later. Initialize
 * stores the starting amount. Each activation removes one stack, playing the attack animation and
 * SFX only while amount is above zero. OptionalActivateEffect then adds back the difference
 * between the starting amount and the current amount if the owner isn't defeated. The description
 * shows the starting amount, plus the remaining count when more than one was given.
 */
using System;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;
using UnityEngine.Serialization;

namespace Astrea
{
    [CreateAssetMenu(fileName = "DiceGorgerEffect", menuName = "Data/Battle/Effects/Enemy/DiceGorger Effect")]
    public class DiceGorgerEffect : Effect
    {
        private const string remainingDiceID = "RemainingDice";
        [NonSerialized]
        private int startingAmount;
        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            string fixedBaseFormatted = GetLocalizedDescription();
            fixedBaseFormatted = Smart.Format(fixedBaseFormatted, startingAmount);

            if (startingAmount > 1)
            {
                fixedBaseFormatted = fixedBaseFormatted + "\n" + Smart.Format(localizationManager.GetLocalizedString(remainingDiceID), amount);
            }
            return fixedBaseFormatted;
        }
        
        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            startingAmount = effectAmount;
        }

        public override int ActivateEffect(int effectAmount, UnityEngine.GameObject effectOwner)
        {
            if (effectAmount > 0)
            {
                effectOwner.GetComponent<SpriteControl>().PlayAnimation(AnimationType.Attack);
                PlayEffectActivationSFX();
            }

            // One stack is removed even when effectAmount is 0; in that case the animation and SFX
            // are skipped.
            effectOwner.GetComponent<CorruptedAnimalEffects>().IsEffectActiveAndDecreaseEffect(this, 1, true);
            return effectAmount;
        }
        
        public override int OptionalActivateEffect(int effectAmount, UnityEngine.GameObject effectOwner)
        {
            if (!effectOwner.GetComponent<CorruptionStats>().IsDefeated())
            {
                // Refills to the starting size: with a start of 3 and 1 left, 2 are added; a full
                // stack adds nothing.
                if (startingAmount - effectAmount > 0)
                {
                    effectOwner.GetComponent<UnitEffects>().AddEffect(this, startingAmount - effectAmount, true);
                }
            }
            return effectAmount;
        }
    }
}
