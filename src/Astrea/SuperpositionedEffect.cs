/*
 * Rewrites a die's faces so that corrupt and purify actions become the confuse actions with
 * matching asset names, found in battleActionsList. Every face, converted or not, also has its
 * modified value written into its base value and its modifier set to zero. The same is done for
 * the second action on faces where it is enabled. The same Dice object that was passed in is
 * returned.
 */
using System.Collections.Generic;
using Astrea.BattleActions;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "SuperpositionedEffect", menuName = "Data/Battle/Effects/Enemy/Superpositioned Effect")]
    public class SuperpositionedEffect : Effect
    {
        [Header("Battle Action List")]
        [SerializeField] private BattleActionsList battleActionsList;
        public Dice ConvertCorruptPurifyIntoConfuseAction(Dice dice)
        {
            for (int i = 0; i < dice.GetDiceFaces().Length; i++)
            {
                BattleAction battleAction = dice.GetDiceFaces()[i].BattleAction;
                if (battleAction is CorruptAction || battleAction is PurifyAction)
                {
                    battleAction = GetConvertedBattleAction(battleAction);
                }
                dice.GetDiceFaces()[i].BattleAction = battleAction;
                // Whatever ModifiedActionValue returns becomes the new base value; for example, a
                // modified value of 5 is stored as ActionValue 5 with a modifier of 0.
                dice.GetDiceFaces()[i].ActionValue = dice.GetDiceFaces()[i].ModifiedActionValue;
                dice.GetDiceFaces()[i].ActionValueModifier = 0;
                if (dice.GetDiceFaces()[i].EnableSecondAction)
                {
                    BattleAction secondBattleAction = dice.GetDiceFaces()[i].SecondBattleAction;
                    if (secondBattleAction is CorruptAction || secondBattleAction is PurifyAction)
                    {
                        secondBattleAction = GetConvertedBattleAction(secondBattleAction);
                    }
                    dice.GetDiceFaces()[i].SecondBattleAction = secondBattleAction;
                    dice.GetDiceFaces()[i].SecondActionValue = dice.GetDiceFaces()[i].SecondModifiedActionValue;
                    dice.GetDiceFaces()[i].SecondActionValueModifier = 0;
                }
            }
            return dice;
        }
        /// <summary>
        /// Names with the CorruptionSource prefix are handled separately, because that prefix
        /// itself contains Corrupt and would otherwise turn into ConfusionSource. The prefix is
        /// removed, the remaining Corrupt or Purify becomes Confuse, and the prefix is added back,
        /// so CorruptionSourceCorrupt3 becomes CorruptionSourceConfuse3.
        /// </summary>
        private BattleAction GetConvertedBattleAction(BattleAction battleAction)
        {
            var newBattleActionString = "";
            if (battleAction.name.Contains("CorruptionSource"))
            {
                newBattleActionString = battleAction.name.Replace("CorruptionSource", "");
                // This checks the name without the prefix, so both Corrupt and Purify
                // replacements can be applied on this branch.
                if (newBattleActionString.Contains("Corrupt"))
                {
                    newBattleActionString = newBattleActionString.Replace("Corrupt", "Confuse");
                }
                else
                {
                    newBattleActionString = newBattleActionString.Replace("Purify", "Confuse");
                }
                newBattleActionString = "CorruptionSource" + newBattleActionString;
            }
            else if (battleAction.name.Contains("Corrupt"))
            {
                newBattleActionString = battleAction.name.Replace("Corrupt", "Confuse");
            }
            else
            {
                newBattleActionString = battleAction.name.Replace("Purify", "Confuse");
            }
            // The rewritten name is the only key used to find the replacement action.
            return battleActionsList.GetBattleAction(newBattleActionString);
        }
    }
}
