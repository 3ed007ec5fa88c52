using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Confirming the picked die removes one copy of it from the player's dice.
    /// </summary>
    [CreateAssetMenu(fileName = "DestroyDiceReward", menuName = "Data/Rewards/DestroyDiceReward", order = 0)]
    public class DestroyDiceReward : DicePoolConfirmReward
    {
        protected override void ChangeDiceAmount(Dice dice)
        {
            playerAllDice.DecreaseDiceAmount(dice, 1);
        }
    }
}
