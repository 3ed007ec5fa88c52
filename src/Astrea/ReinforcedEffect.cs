/*
 * Builds its description from the localized text plus a clause for decreasing by one. On
 * activation it removes itself and returns 0, so it acts at most once.
 */
using Astrea.BattleActions;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ReinforcedEffect", menuName = "Data/Battle/Effects/Enemy/Reinforced Effect")]
    public class ReinforcedEffect : Effect
    {
        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            var effectString = "";
            // NO_VALUE means there is no concrete amount, so the base helper writes X in its
            // place. Otherwise Smart.Format fills the localized text with the decrease clause
            // first and the amount second.
            if (amount == EffectsValues.NO_VALUE)
            {
                effectString = GetEffectDescriptionWithAmountReplacedWithX(GetLocalizedDescription(), localizationManager.GetLocalizedThenDecreaseEffect(this, 1), GetNumberToReplaceWithX());
            }
            else
            {
                effectString = Smart.Format(GetLocalizedDescription(), localizationManager.GetLocalizedThenDecreaseEffect(this, 1),  amount);
            }

            return effectString;
        }
        
        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            // The effect is removed before 0 is returned, so the owner keeps no stack afterwards.
            RemoveEffect(0, effectOwner);
            return 0;
        }
    }
}
