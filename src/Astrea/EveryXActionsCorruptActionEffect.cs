/*
 * Counts down one stack per action that is not the enemy's; when the last count is used it
 * corrupts the owner through the omen logic. In anomaly mode, or while the goddess effect is in
 * state one and not changing state, it then re-arms itself with the amount recorded in Initialize.
 * Initialize must run before the first activation so startingAmount holds the value to restart
 * from. The anomalyLevel flag also swaps the effect's name and description for the anomaly
 * templates.
 */
using Astrea.BattleActions;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;
using Random = UnityEngine.Random;

namespace Astrea
{
    [CreateAssetMenu(fileName = "EveryXActionsCorruptActionEffect", menuName = "Data/Battle/Effects/Enemy/EveryXActionsCorruptAction Effect")]
    public class EveryXActionsCorruptActionEffect : Effect
    {
        /// <summary>
        /// Localization keys for the anomaly-mode name, the anomaly base description and the
        /// remaining-actions line.
        /// </summary>
        private const string anomalyLevelEveryXActionsNameID = "AnomalyLevelEveryXActionsName";
        private const string anomalyLevelXEveryXActionsBaseID = "AnomalyLevelXEveryXActionsBase";
        private const string anomalyLevelXActionsRemainingID = "AnomalyLevelXActionsRemaining";
        [Header("State One")]
        [SerializeField]
        private int corruptAmount;
        public int CorruptAmount => corruptAmount;
        [SerializeField]
        private OmenLogic omenLogic;
        [SerializeField]
        [HideIf(nameof(anomalyLevel))]
        private SingularityGoddessEffect singularityGoddessEffect;
        [SerializeField]
        private bool anomalyLevel;
        [Header("Description")]
        [SerializeField]
        [ShowIf(nameof(anomalyLevel))]
        private BattleAction corruptAction;
        public BattleAction CorruptAction => corruptAction;
        [SerializeField]
        [ShowIf(nameof(anomalyLevel))]
        private int anomalyLevelValue;
        /// <summary>
        /// Holds the amount the effect was first added with; it is written only by Initialize and
        /// used both to re-arm the countdown and to fill the description.
        /// </summary>
        [System.NonSerialized]
        private int startingAmount;
        public override string GetEffectName()
        {
            if (anomalyLevel)
            {
                // In anomaly mode the name template takes anomalyLevelValue as its single
                // placeholder.
                return Smart.Format(localizationManager.GetLocalizedString(anomalyLevelEveryXActionsNameID), anomalyLevelValue);
            }
            return base.GetEffectName();
        }
        protected override string GetLocalizedDescription()
        {
            if (anomalyLevel)
            {
                // Anomaly mode builds its whole description in GetEffectDescription, so the base
                // template is replaced with an empty string.
                return "";
            }
            return base.GetLocalizedDescription();
        }
        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            string effectDescription = "";
            // Fills the base template with {0} the corruption amount, {1} the starting count and
            // {2} the remaining count.
            if (!anomalyLevel)
                effectDescription = Smart.Format(GetLocalizedDescription(), corruptAmount, startingAmount, amount);
            else
            {
                // The anomaly text is built from three lines: the base line (corrupt action text,
                // first letter upper-cased, last character trimmed except in Japanese or Korean,
                // plus the starting count), a fixed corruption note, and the remaining count.
                effectDescription += Smart.Format(localizationManager.GetLocalizedString(anomalyLevelXEveryXActionsBaseID), 
                    LanguagesIndexes.RemoveLastIfNotJapaneseNorKorean(corruptAction.GetActionDescription(corruptAmount).UppercaseFirst()),
                    startingAmount);
                effectDescription += "\n" + (ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("ReceiveCorruptionAnomalyLevelNonModified"));
                effectDescription += "\n" + Smart.Format(localizationManager.GetLocalizedString(anomalyLevelXActionsRemainingID), amount);
            }

            return effectDescription;
        }
        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            startingAmount = effectAmount;
        }
        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            ActionInstance lateAction = ReferenceSingleton<BattleHandler>.Instance.LateCurrentActionInstance;
            // While the late current action belongs to the enemy, nothing ticks and the stack
            // comes back unchanged, so only the other side's actions advance the countdown.
            if (lateAction != null && lateAction.DiceOwnerEnum == DiceOwnerEnum.ENEMY)
            {
                return effectAmount;
            }

            UnitEffects unitEffects = effectOwner.GetComponent<UnitEffects>();
            // Count left after this tick; for example, effectAmount 3 gives 2.
            int amount = effectAmount - 1;
            // Only the last count (effectAmount 1) triggers. That activation does not decrease the
            // stack; it either re-arms the effect or leaves the stack as it is.
            if (effectAmount - 1 == 0)
            {
                SpawnVFX(GetVFXOwnerPosition(effectOwner), 5f);
                PlayEffectActivationSFX();

                if (anomalyLevel)
                {
                    // Removing and re-adding restarts the countdown at startingAmount; with
                    // startingAmount 4 the next trigger comes four counted actions later.
                    unitEffects.RemoveEffect(this);
                    unitEffects.AddEffect(this, startingAmount);
                }
                else if (singularityGoddessEffect.StateOne && !singularityGoddessEffect.ChangingAstreaState)
                {
                    unitEffects.RemoveEffect(this);
                    unitEffects.AddEffect(this, startingAmount);
                }

                // The corruption fires on every trigger, whether or not the effect was re-armed;
                // only anomaly mode passes the ANOMALY modifier.
                omenLogic.ActivateOmen(null, corruptAmount, null, effectOwner, anomalyLevel ? CorruptionPurifyModifierEnum.ANOMALY : CorruptionPurifyModifierEnum.NONE);
            }
            else
            {
                // Any count above one is simply lowered by one.
                unitEffects.IsEffectActiveAndDecreaseEffect(this, 1, true, true);
            }

            // Blinks when one action is left after this tick; for example, effectAmount 2 gives
            // amount 1, so the trigger comes on the next action.
            if (amount == 1)
            {
                unitEffects.IsEffectActiveGetEffectInstance(this).PlayBlinkingFeedback();
            }

            // Returns the incoming amount; the real stack change has already been made through
            // UnitEffects.
            return effectAmount;
        }
    }
}
