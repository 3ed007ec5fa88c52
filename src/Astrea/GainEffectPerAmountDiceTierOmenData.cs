/*
 * At battle start, grants an effect in proportion to how many dice of one tier the player owns.
 * The amount is computed when the start-of-battle action runs. If it is positive, feedback plays
 * and the battle action is applied 0.6 s later with that amount. The description explains the rule
 * and, while a battle handler exists, adds a preview of the current amount.
 */
using GalreNia.Variables;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;
using GalreNia;
using Astrea.BattleActions;

namespace Astrea
{
    [CreateAssetMenu(fileName = "GainEffectPerAmountDiceTierOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/GainEffectPerAmountDiceTier Omen Data")]
    public class GainEffectPerAmountDiceTierOmenData : OnStartOfBattleOmenData
    {
        [Header("Gain Effect Per Amount Dice Tier Omen Data")]
        [SerializeField]
        private DiceTier diceTier;
        
        /// <summary>
        /// Localization key for the rule text. It is filled with ActionValue, the effect name,
        /// TriggerAmount and the localized tier name.
        /// </summary>
        private const string DescriptionKey = "ApplyEffectForEachXDiePlayerOwn";
        
        public override void Initialize(OmenInstance omenInstance)
        {
            omenAction = () =>
            {
                // Get the effect amount first and activate logic on time
                var effectAmount = GetEffectAmount();

                // With an amount of 0, no feedback plays and nothing is applied.
                if (effectAmount > 0)
                {
                    omenInstance.ActivateOmenFeedback();
                    InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance, 0.6f, () =>
                    {
                        OmenLogic.ActivateOmen(BattleAction, effectAmount);
                    });
                }
            };

            AddToStartOfBattleOmenActions();
        }

        // Gets the amount of the effect to activate at start of battle
        private int GetEffectAmount()
        {
            // Dice of the tier are counted, divided by TriggerAmount, floored, then multiplied by
            // ActionValue. For example, 7 dice, TriggerAmount 3 and ActionValue 2 give floor(2.33)
            // = 2, then 4.
            return Mathf.FloorToInt((float)ReferenceSingleton<PlayerDiceManager>.Instance.PlayerDiceHolder.
                GetDiceByTypeAmount(false, true)[diceTier.name] / TriggerAmount) * ActionValue;
        }
        
        public override string OmenConvertedDescription()
        {
            var startBattleText = GetStartOfBattleLocalizedDescription();
            var gainEffectPerAmountDiceDescription =
                Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(DescriptionKey),
                    ActionValue, (BattleAction as DefaultEffectAction).Effect.GetEffectName(),
                    TriggerAmount, diceTier.GetLocalizedDiceTierWithDie());
            
            var localizedDescription = startBattleText + ReferenceSingleton<LocalizationManager>.
                Instance.GetLocalizedSpace() + gainEffectPerAmountDiceDescription;

            // The preview is added only when a BattleHandler instance exists.
            if (ReferenceSingleton<BattleHandler>.Instance != null)
            {
                // The interpolation only prepends a newline to the localized preview template.
                // string.Format then fills it with the action description for the current amount,
                // with RemoveLast applied.
                var previewDescription = string.Format($"\n{ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedPreviewDescription()}",
                    BattleAction.GetActionDescription(GetEffectAmount()).RemoveLast());
                localizedDescription += previewDescription;
            }

            return localizedDescription;
        }
    }
}
