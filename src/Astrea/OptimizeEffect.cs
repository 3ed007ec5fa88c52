/*
 * Rewrites a die so that each purify action on its faces, first and second, becomes
 * battleActionToChange with value amountToChange. The description names that action, the new value
 * and the effect amount.
 */
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "OptimizeEffect", menuName = "Data/Battle/Effects/Hevelius/Optimize Effect")]
    public class OptimizeEffect : Effect
    {
        [Header("Corrupt Action")]
        [SerializeField] private BattleActions.BattleAction battleActionToChange;
        [SerializeField] private int amountToChange;

        protected override string GetEffectDescriptionWithAmountReplacedWithX(string localizedDescription, int amount, GameObject effectOwner)
        {
            return GetEffectDescriptionWithAmountReplacedWithX(localizedDescription, battleActionToChange.GetActionName(), amountToChange, GetNumberToReplaceWithX());
        }

        protected override string GetEffectDescriptionWithAmount(int amount, GameObject effectOwner)
        {
            return Smart.Format(GetLocalizedDescription(), battleActionToChange.GetActionName(), amountToChange, amount);
        }

        public Dice TurnPurifiesIntoNewAction(Dice dice)
        {
            for (int i = 0; i < dice.GetDiceFaces().Length; i++)
            {
                // Each face is edited as a local value and stored back into the face array at the
                // end of the pass.
                DiceFace diceFace = dice.GetDiceFaces()[i];
                
                if (diceFace.BattleAction is BattleActions.PurifyAction)
                {
                    // Both the action and its value change; for example, a purify face worth 4
                    // becomes the configured action with amountToChange.
                    diceFace.BattleAction = battleActionToChange;
                    diceFace.ActionValue = amountToChange;
                }

                // The second action is checked only when the face enables it, so one face can have
                // both of its actions swapped.
                if (dice.GetDiceFaces()[i].EnableSecondAction)
                {
                    if (diceFace.SecondBattleAction is BattleActions.PurifyAction)
                    {
                        diceFace.SecondBattleAction = battleActionToChange;
                        diceFace.SecondActionValue = amountToChange;
                    }
                }

                dice.GetDiceFaces()[i] = diceFace;
            }

            return dice;
        }
    }
}
