/*
 * Reward modifier for dice of one configured tier: it returns a copy whose last face is rewritten
 * to a heart-losing action, and dice of other tiers come back unchanged.
 */
using Astrea;
using UnityEngine;

[CreateAssetMenu(fileName = "RiskyWithDissolveLifeDiceRewardForgeModifier", menuName = "Data/RunModifiers/RiskyWithDissolveLifeDiceRewardForgeModifier", order = 0)]
public class RiskyWithDissolveLifeDiceRewardForgeModifier : DiceRewardForgeModifier
{
    [SerializeField] DiceTier riskyDiceTier;
    [SerializeField] Astrea.BattleActions.LoseHeartAction dissolveLifeAction;

    public override Dice GetModifiedDice(Dice dice)
    {
        // The incoming die asset is not edited; all changes go to the copy made by
        // Object.Instantiate.
        if (dice.DiceTier == riskyDiceTier)
        {
            Dice modifiedDice = Object.Instantiate(dice);
            // Writes both the current and New action slots with the same action and value -2,
            // turns off and clears the second action, and sets KeepChanges.
            void ChangeDieFace(ActionFace actionFace)
            {
                actionFace.BattleAction = dissolveLifeAction;
                actionFace.NewBattleAction = dissolveLifeAction;
                actionFace.ActionValue = -2;
                actionFace.NewActionValue = -2;
                actionFace.EnableSecondAction = false;
                actionFace.SecondBattleAction = null;
                actionFace.SecondActionValue = 0;
                actionFace.KeepChanges = true;
            }
            
            // Only the last face from GetDiceFaces(false) is rewritten; the other faces keep their
            // values.
            ChangeDieFace(modifiedDice.GetDiceFaces(false).Last() as ActionFace);
            return modifiedDice;
        }
        return dice;
    }
}
