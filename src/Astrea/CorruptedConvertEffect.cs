/*
 * Rewrites a die's faces in place, swapping purify and corrupt actions through a ConvertAction.
 * Purify actions always go through the reverse conversion. Corrupt actions go through the forward
 * conversion only when convertBothPurifyAndCorrupt is set. A face's second action gets the same
 * treatment, but only when that face has it enabled. A die whose tier matches hexDieDiceTier can
 * be left untouched, and the same Dice object is returned in every case.
 */
using Astrea.BattleActions;
using NaughtyAttributes;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "CorruptedConvertEffect", menuName = "Data/Battle/Effects/Enemy/CorruptedConvert Effect")]
    public class CorruptedConvertEffect : Effect
    {
        [Header("Battle Action List")]
        [SerializeField] private ConvertAction convertAction;
        [SerializeField] private bool convertBothPurifyAndCorrupt;
        //Some actions dont convert to opposites (Like Hex)
        [SerializeField] private bool dontConvertHexDie;
        /// <summary>
        /// Only consulted when dontConvertHexDie is true; the inspector shows it only in that case.
        /// </summary>
        [SerializeField, ShowIf("dontConvertHexDie")] private DiceTier hexDieDiceTier;

        public Dice ConvertCorruptPurifyIntoOppositeAction(Dice dice)
        {
            // Early exit returns the die untouched; none of its faces are visited.
            if (dontConvertHexDie && dice.DiceTier == hexDieDiceTier)
            {
                return dice;
            }
            //Don't convert null dice faces, they are null for a reason
            for (int i = 0; i < dice.GetDiceFaces(false).Length; i++)
            {
                // A null action fails both type checks, so it is written back unchanged.
                BattleAction diceFaceBattleAction = dice.GetDiceFaces(false)[i].BattleAction;
                if(diceFaceBattleAction is PurifyAction)
                {
                    diceFaceBattleAction = convertAction.GetConvertedBattleActionReverse(diceFaceBattleAction);
                }else if(diceFaceBattleAction is CorruptAction && convertBothPurifyAndCorrupt)
                {
                    diceFaceBattleAction = convertAction.GetConvertedBattleAction(diceFaceBattleAction);
                }
                // The value is written back even when no conversion matched, which leaves
                // unmatched actions as they were.
                dice.GetDiceFaces(false)[i].BattleAction = diceFaceBattleAction;
                if (dice.GetDiceFaces(false)[i].EnableSecondAction)
                {
                    BattleAction diceSecondFaceBattleAction = dice.GetDiceFaces(false)[i].SecondBattleAction;
                    if(diceSecondFaceBattleAction is PurifyAction)
                    {
                        diceSecondFaceBattleAction = convertAction.GetConvertedBattleActionReverse(diceSecondFaceBattleAction);
                    }else if(diceSecondFaceBattleAction is CorruptAction && convertBothPurifyAndCorrupt)
                    {
                        diceSecondFaceBattleAction = convertAction.GetConvertedBattleAction(diceSecondFaceBattleAction);
                    }
                    dice.GetDiceFaces(false)[i].SecondBattleAction = diceSecondFaceBattleAction;
                }
            }
            return dice;
        }
    }
}
