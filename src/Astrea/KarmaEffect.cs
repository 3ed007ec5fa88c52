/*
 * A stacking effect that, once its stacks reach a threshold, corrupts the owner once for each full
 * threshold and removes those stacks. In normal mode, guilt stacks on the player lower the
 * threshold, but never below 1. Forgiveness stacks lower the corruption dealt per trigger, and
 * effectsToActivateOnDebtTriggered is activated on each trigger. Corrupted mode ignores all of
 * these and corrupts the player with no modifier restriction. Initialize and ActivateEffect both
 * go through EffectIncreased.
 */
using NaughtyAttributes;

using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "KarmaEffect", menuName = "Data/Battle/Effects/Orion/Karma Effect")]
    public class KarmaEffect : Effect
    {
        [Header("Karma")]
        [SerializeField] int corruptionAmount;
        /// <summary>
        /// Exposed through AmountToTriggerKarma, which BaseDecreaseActivationAmountEffect reads.
        /// </summary>
        [SerializeField] int amountToTriggerKarma;

        [Header("Corrupted Karma")]
        [SerializeField] bool corruptedKarma;

        [Header("Description")]
        [SerializeField] BattleActions.CorruptAction corruptAction;

        [Header("Karma Modifier Effects")]
        [SerializeField, HideIf("corruptedKarma")] BaseDecreaseActivationAmountEffect guiltEffect;
        [SerializeField, HideIf("corruptedKarma")] BaseDecreaseActivationAmountEffect forgivenessEffect;

        [Header("Effects To Activate On Karma Triggered")]
        [SerializeField, HideIf("corruptedKarma")] Effect[] effectsToActivateOnDebtTriggered;

        public int AmountToTriggerKarma => amountToTriggerKarma;

        UnitEffects unitEffects => ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<UnitEffects>();

        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            string corruptionLocalized = Smart.Format(corruptAction.GetActionDescription(-4), GetKarmaCorruptionModifierText());
            string localized = localizationManager.GetLocalizedWhenReachEffectActivateBaseFormatted(GetKarmaTriggerModifierText(), this, corruptionLocalized, GetKarmaTriggerModifierText()); // Max amount modified is used on when reach effect activate formatted instead of normal formatting
            // The note about corruption modifiers appears only in normal mode. This matches the
            // CANTBEINCREASEDCORRUPTION flag that normal mode passes to Corrupt.
            return localized + (corruptedKarma ? "" : "\n" + localizationManager.GetLocalizedCorruptionNotIncreasedByCorruptionModifier());
        }

        // Effect Triggers

        /// <summary>
        /// Note to self/ or other Programmer looking at this code
        /// You cant set amount to max amount here because you need to destroy the karma if you guilt non corrupted karma can still activate
        /// </summary>
        private string GetKarmaTriggerModifierText()
        {
            int guiltEffectAmount = GetGuiltEffectAmount(true);
            if (guiltEffectAmount > 0)
            {
                // For example, threshold 5 with guilt 2 gives "3(5-2)". This text is not clamped,
                // while EffectIncreased clamps the threshold to at least 1.
                return (amountToTriggerKarma - guiltEffectAmount) + string.Format("({0}-{1})", amountToTriggerKarma, guiltEffectAmount);
            }
            else
            {
                return amountToTriggerKarma.ToString();
            }
        }

        private int GetGuiltEffectAmount(bool activateFeedback)
        {
            // Corrupted mode and non-battle scenes return 0 without touching unitEffects.
            if (corruptedKarma)
            {
                return 0;
            }

            if (!isOnBattleScene)
            {
                return 0;
            }

            return unitEffects.IsEffectActiveGetAmount(guiltEffect, activateFeedback);
        }

        private string GetKarmaCorruptionModifierText()
        {
            int forgivenessEffectAmount = GetForgivenessEffectAmount(true);
            if (forgivenessEffectAmount > 0)
            {
                // For example, corruption 4 with forgiveness 1 gives "3(4-1)".
                return (corruptionAmount - forgivenessEffectAmount) + string.Format("({0}-{1})", corruptionAmount, forgivenessEffectAmount);
            }
            else
            {
                return corruptionAmount.ToString();
            }
        }

        private int GetForgivenessEffectAmount(bool activateFeedback)
        {
            if (corruptedKarma)
            {
                return 0;
            }

            if (!isOnBattleScene)
            {
                return 0;
            }

            return unitEffects.IsEffectActiveGetAmount(forgivenessEffect, activateFeedback);
        }

        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            EffectIncreased(effectAmount, effectOwner, source);
        }

        public override void EffectIncreased(int effectAmount, GameObject effectOwner, GameObject source)
        {
            // The clamp keeps the divisor positive. For example, threshold 5 with guilt 6 gives 1
            // rather than -1.
            int amountToTriggerKarmaModified = Mathf.Max(1, amountToTriggerKarma - GetGuiltEffectAmount(false));
            if (effectAmount >= amountToTriggerKarmaModified)
            {
                // For example, 7 stacks with threshold 3 give 2 triggers and remove 6 stacks, so 1
                // remains.
                int debtStackAmount = Mathf.FloorToInt((float)effectAmount / (float)amountToTriggerKarmaModified); // How many times will the KarmaTriggered effect activates
                int removeKarmaAmount = debtStackAmount * amountToTriggerKarmaModified;

                UnitEffects targetUnitEffects = effectOwner.GetComponent<UnitEffects>();
                for (int i = 0; i < debtStackAmount; i++)
                {
                    if (!corruptedKarma)
                    {
                        // Forgiveness is read again on every iteration, without feedback.
                        effectOwner.GetComponent<CorruptionStats>().Corrupt(corruptionAmount - GetForgivenessEffectAmount(false), null, CorruptionPurifyModifierEnum.CANTBEINCREASEDCORRUPTION, false);
                    }
                    else
                    {
                        // In corrupted mode the player object is corrupted, not effectOwner, with
                        // no modifier restriction and the last flag set.
                        ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<CorruptionStats>().Corrupt(corruptionAmount, null, CorruptionPurifyModifierEnum.NONE, true);
                    }

                    if (!corruptedKarma)
                    {
                        for (int j = 0; j < effectsToActivateOnDebtTriggered.Length; j++)
                        {
                            targetUnitEffects.IsEffectActiveWithActivation(effectsToActivateOnDebtTriggered[j], true, true); // I do this is true true so in case the other effect is destroyed when its amount is used entirely this KarmaTriggers not crash the game
                        }
                    }
                }

                // A feedback check runs first. The owner's stacks are then lowered by the full
                // amount consumed across all triggers.
                targetUnitEffects.IsEffectActive(this, true, true);
                targetUnitEffects.IsEffectActiveAndDecreaseEffect(this, removeKarmaAmount, false, true);
                PlaySecondEffectActivationSFX();
                SpawnSecondVFX(GetVFXOwnerPosition(effectOwner), 3f);
            }
            else
            {
                // Below the threshold, only the first SFX and VFX play, and no stacks change.
                PlayEffectActivationSFX();
                SpawnVFX(GetVFXOwnerPosition(effectOwner), 3f);
            }
        }

        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            // The trigger check runs as if the stacks had just increased. The amount is returned
            // unchanged.
            EffectIncreased(effectAmount, effectOwner, null);

            return effectAmount;
        }
    }
}
