/*
 * Enemy effect holding a min-max range. For each purify or corrupt action on a die, primary or
 * enabled secondary, it rerolls the value within that range. Its descriptions show the range
 * bounds together with the amount or the X placeholder, and very large amounts switch to a
 * separate text that shows only the range.
 */
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenuAttribute(fileName = "DisorientedEffect", menuName = "Data/Battle/Effects/Enemy/Disoriented Effect")]
    public class DisorientedEffect : Effect
    {
        [Header("Ranged Value")]
        [SerializeField]
        private RangedInt rangedValue;

        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            // Amounts above 10000 leave the amount out entirely and format a dedicated key with
            // just the min and max, using string.Format rather than Smart.Format.
            if (amount > 10000)
            {
                return string.Format(LocalizationManager.Instance.GetLocalizedString("DisorientedInf_D"), rangedValue.minValue, rangedValue.maxValue);
            }
            return base.GetEffectDescription(amount, effectOwner);
        }

        protected override string GetLocalizedDescription()
        {
            // Looks up the key built from EffectID plus "_D".
            return LocalizationManager.Instance.GetLocalizedString(EffectID + "_D");
        }

        protected override string GetEffectDescriptionWithAmountReplacedWithX(string localizedDescription, int amount, GameObject effectOwner)
        {
            return GetEffectDescriptionWithAmountReplacedWithX(localizedDescription, rangedValue.minValue, rangedValue.maxValue, GetNumberToReplaceWithX());
        }

        protected override string GetEffectDescriptionWithAmount(int amount, GameObject effectOwner)
        {
            return Smart.Format(GetLocalizedDescription(), rangedValue.minValue, rangedValue.maxValue, amount);
        }

        public Dice RandomizeValue(Dice dice)
        {
            for (int i = 0; i < dice.GetDiceFaces().Length; i++)
            {
                BattleActions.BattleAction action = dice.GetDiceFaces()[i].BattleAction;
                if (action is BattleActions.PurifyAction ||  action is BattleActions.CorruptAction)
                {
                    // Each matching slot draws its own value, so with a range of 1 to 3 a die with
                    // two corrupt faces can end with different values, such as 1 and 3.
                    dice.GetDiceFaces()[i].ActionValue = rangedValue.Random();
                }
                // Writes back the unchanged action; only the value changes in this step.
                dice.GetDiceFaces()[i].BattleAction = action;

                if (dice.GetDiceFaces()[i].EnableSecondAction)
                {
                    BattleActions.BattleAction secondAction = dice.GetDiceFaces()[i].SecondBattleAction;
                    if (secondAction is BattleActions.PurifyAction || secondAction is BattleActions.CorruptAction)
                    {
                        dice.GetDiceFaces()[i].SecondActionValue = rangedValue.Random();
                    }
                    dice.GetDiceFaces()[i].SecondBattleAction = secondAction;
                }
            }

            return dice;
        }
    }
}
