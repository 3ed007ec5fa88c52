/*
 * Builds die faces. Every constructor that takes values also sets the matching New values to the
 * same ones, so a fresh face starts with no change applied. The two-action constructor chains to
 * the single-action one, then switches the second action on and fills it the same way. The copy
 * constructor carries over every field, including the current New values and the keep flags.
 */
using System;
using Astrea.BattleActions;

namespace Astrea
{
    /// <summary>
    /// One of the six faces of a die.
    /// </summary>
    [Serializable]
    public class DiceFace : ActionFace
    {
        /// <summary>
        /// Leaves every field at its default.
        /// </summary>
        public DiceFace()
        {
        }

        public DiceFace(string faceName, int actionValue, BattleAction battleAction)
        {
            FaceName = faceName;
            ActionValue = actionValue;
            BattleAction = battleAction;
            // A face built with value 3 also starts with NewActionValue 3, and its New action is
            // the same action.
            NewActionValue = actionValue;
            NewBattleAction = battleAction;
        }

        public DiceFace(string faceName, int actionValue, BattleAction battleAction, int secondActionValue, BattleAction secondBattleAction)
            : this(faceName, actionValue, battleAction)
        {
            EnableSecondAction = true;
            SecondActionValue = secondActionValue;
            SecondBattleAction = secondBattleAction;
            NewSecondActionValue = secondActionValue;
            NewSecondBattleAction = secondBattleAction;
        }

        /// <summary>
        /// A separate face with the same values, modifiers included, so changing it leaves the
        /// other one as it is.
        /// </summary>
        public DiceFace(DiceFace diceFace)
        {
            FaceName = diceFace.FaceName;
            ActionValue = diceFace.ActionValue;
            BattleAction = diceFace.BattleAction;
            EnableSecondAction = diceFace.EnableSecondAction;
            SecondActionValue = diceFace.SecondActionValue;
            SecondBattleAction = diceFace.SecondBattleAction;
            KeepChanges = diceFace.KeepChanges;
            KeepChangesForBattle = diceFace.KeepChangesForBattle;
            // Copies the New values as they stand rather than resetting them to the base ones, so
            // changes already made to the source face carry over.
            NewActionValue = diceFace.NewActionValue;
            NewBattleAction = diceFace.NewBattleAction;
            NewSecondActionValue = diceFace.NewSecondActionValue;
            NewSecondBattleAction = diceFace.NewSecondBattleAction;

            CopyActionValueModifiers(diceFace);
        }
    }
}
