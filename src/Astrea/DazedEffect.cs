/*
 * Enemy effect that finds and rewrites dice faces holding a purify or corrupt action that is not
 * yet a random variant. The check method returns true at the first such primary or enabled
 * secondary action. The transform method swaps each one for the configured random purify or random
 * corrupt action of the same kind and leaves action values untouched. Both decide what counts as
 * already random by a substring in the action asset's name.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenuAttribute(fileName = "DazedEffect", menuName = "Data/Battle/Effects/Enemy/Dazed Effect")]
    public class DazedEffect : Effect
    {
        [Header("Purify and Corrupt Actions")]
        [SerializeField]
        private BattleActions.PurifyAction randomPurifyAction;
        [SerializeField]
        private BattleActions.CorruptAction randomCorruptAction;

        public bool DiceHavePurifyCorruptNotRandomAction(Dice dice)
        {
            for (int i = 0; i < dice.GetDiceFaces().Length; i++)
            {
                BattleActions.BattleAction action = dice.GetDiceFaces()[i].BattleAction;
                // Purify actions are exempt only through "RandomPurify" and corrupt actions only
                // through "RandomCorrupt", so each kind is checked against its own name.
                if ((action is BattleActions.PurifyAction && !action.name.Contains("RandomPurify")) || (action is BattleActions.CorruptAction && !action.name.Contains("RandomCorrupt")))
                {
                    return true;
                }

                // Disabled second actions are ignored even when they hold a matching action.
                if (dice.GetDiceFaces()[i].EnableSecondAction)
                {
                    BattleActions.BattleAction secondAction = dice.GetDiceFaces()[i].SecondBattleAction;
                    if ((secondAction is BattleActions.PurifyAction && !secondAction.name.Contains("RandomPurify")) || (secondAction is BattleActions.CorruptAction && !secondAction.name.Contains("RandomCorrupt")))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public Dice TransformIntoRandomPurifyCorruptAction(Dice dice)
        {
            for (int i = 0; i < dice.GetDiceFaces().Length; i++)
            {
                BattleActions.BattleAction action = dice.GetDiceFaces()[i].BattleAction;
                if (action is BattleActions.PurifyAction && !action.name.Contains("RandomPurify"))
                {
                    // Only the local variable changes here; the face is written once below, so
                    // actions that don't match are stored back unchanged.
                    action = randomPurifyAction;
                }
                else if (action is BattleActions.CorruptAction && !action.name.Contains("RandomCorrupt"))
                {
                    action = randomCorruptAction;
                }
                dice.GetDiceFaces()[i].BattleAction = action;

                if (dice.GetDiceFaces()[i].EnableSecondAction)
                {
                    BattleActions.BattleAction secondAction = dice.GetDiceFaces()[i].SecondBattleAction;
                    // Same selection as for the primary action, applied to the second slot; unlike
                    // the area corrupt conversion, no action value is reset.
                    if (secondAction is BattleActions.PurifyAction && !secondAction.name.Contains("RandomPurify"))
                    {
                        secondAction = randomPurifyAction;
                    }
                    else if (secondAction is BattleActions.CorruptAction && !secondAction.name.Contains("RandomCorrupt"))
                    {
                        secondAction = randomCorruptAction;
                    }
                    dice.GetDiceFaces()[i].SecondBattleAction = secondAction;
                }
            }

            return dice;
        }
    }
}
