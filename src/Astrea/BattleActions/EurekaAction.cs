/*
 * A convert action that also writes the conversion into a modded copy of the die's original Dice.
 * The same change is applied to the instance's current face and to the copy's face at the rolled
 * index. Each face is marked KeepChanges, with its New* fields set to the converted values. The
 * copy is then passed to allDicePool together with the instance.
 */
namespace Astrea.BattleActions
{
    using UnityEngine;
    using Astrea.GameElements;
    using Astrea.CompendiumElements;

    [CreateAssetMenu(fileName = "EurekaAction", menuName = "Data/Battle/Battle Actions/Moonie/Eureka Action")]
    public class EurekaAction : ConvertAction
    {
        [SerializeField] private PlayerDiceInventoryData allDicePool;

        protected override void ConvertFirstSecondAction(DiceInstance diceInstance, bool firstAction, bool secondAction)
        {
            void ChangeDieFace(ActionFace actionFace)
            {
                if (firstAction)
                {
                    actionFace.SetActionModifierLock(false);
                    actionFace.TurnActionValueIntoModifiedActionValueAndReset();
                    actionFace.BattleAction = GetConvertedBattleAction(actionFace.BattleAction);
                }

                if (secondAction)
                {
                    actionFace.SetSecondActionModifierLock(false);
                    actionFace.TurnSecondActionValueIntoModifiedActionValueAndReset();
                    actionFace.SecondBattleAction = GetConvertedBattleAction(diceInstance.ActionFace.SecondBattleAction);
                }

                // Make it so change is kept.
                actionFace.KeepChanges = true;
                // The New* fields are copied after the swap, so they hold the purify action and
                // the values as they are after the value step.
                actionFace.NewBattleAction = actionFace.BattleAction;
                actionFace.NewActionValue = actionFace.ActionValue;
                actionFace.NewSecondBattleAction = actionFace.SecondBattleAction;
                actionFace.NewSecondActionValue = actionFace.SecondActionValue;
            }

            // The copy is built from OriginalDice, and the face changed on it is the one at the
            // index rolled this turn.
            Dice dice = diceInstance.OriginalDice.InstantiateScriptableObjectTryingToCopyDiceFacesModded();

            ChangeDieFace(diceInstance.ActionFace);
            ChangeDieFace(dice.GetDiceFaces(false)[diceInstance.RolledDiceFaceIndex]);
            
            // The changed copy and the instance it came from both go to the full dice pool through
            // DiceForged.
            allDicePool.DiceForged(diceInstance, dice);
        }
    }

}
