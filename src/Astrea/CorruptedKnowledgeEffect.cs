/*
 * Enemy effect that finds and rewrites dice faces whose primary action, or enabled secondary
 * action, is a corrupt action not already named as an area corrupt one. The check method tells
 * whether the rewrite would change anything. The transform method replaces each such action with
 * the configured area corrupt action and sets its value to 1.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenuAttribute(fileName = "CorruptedKnowledgeEffect", menuName = "Data/Battle/Effects/Enemy/CorruptedKnowledge Effect")]
    public class CorruptedKnowledgeEffect : Effect
    {
        [Header("Purify and Corrupt Actions")]
        [SerializeField]
        private BattleActions.CorruptAction areaCorruptAction;

        public bool DiceHaveCorruptNotAreaCorruptAction(Dice dice)
        {
            for (int i = 0; i < dice.GetDiceFaces().Length; i++)
            {
                BattleActions.BattleAction action = dice.GetDiceFaces()[i].BattleAction;
                // Matching uses the type plus a substring test on the asset name, so any corrupt
                // action whose name contains "AreaCorrupt" counts as already converted.
                if (action is BattleActions.CorruptAction && !action.name.Contains("AreaCorrupt"))
                {
                    return true;
                }

                // A second action is only looked at when the face enables it.
                if (dice.GetDiceFaces()[i].EnableSecondAction && dice.GetDiceFaces()[i].SecondBattleAction is BattleActions.CorruptAction && !dice.GetDiceFaces()[i].SecondBattleAction.name.Contains("AreaCorrupt"))
                {
                    return true;
                }
            }
            return false;
        }

        public Dice TransformIntoAreaCorruptAction(Dice dice)
        {
            for (int i = 0; i < dice.GetDiceFaces().Length; i++)
            {
                BattleActions.BattleAction action = dice.GetDiceFaces()[i].BattleAction;
                if (action is BattleActions.CorruptAction && !action.name.Contains("AreaCorrupt"))
                {
                    dice.GetDiceFaces()[i].BattleAction = areaCorruptAction;
                    // Every replaced action gets value 1, whatever the face held before; for
                    // example, a corrupt 3 becomes area corrupt 1.
                    dice.GetDiceFaces()[i].ActionValue = 1;
                }

                if (dice.GetDiceFaces()[i].EnableSecondAction)
                {
                    BattleActions.BattleAction secondAction = dice.GetDiceFaces()[i].SecondBattleAction;
                    if (secondAction is BattleActions.CorruptAction && !secondAction.name.Contains("AreaCorrupt"))
                    {
                        dice.GetDiceFaces()[i].SecondBattleAction = areaCorruptAction;
                        dice.GetDiceFaces()[i].SecondActionValue = 1;
                    }
                }
            }

            // Returns the same Dice reference it was given.
            return dice;
        }
    }
}
