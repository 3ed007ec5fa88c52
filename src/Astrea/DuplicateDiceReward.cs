using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Confirming the picked die adds one more copy of it to the player's dice.
    /// </summary>
    [CreateAssetMenu(fileName = "DuplicateDiceReward", menuName = "Data/Rewards/DuplicateDiceReward", order = 0)]
    public class DuplicateDiceReward : DicePoolConfirmReward
    {
        protected override void ChangeDiceAmount(Dice dice)
        {
            playerAllDice.IncreaseDiceAmount(dice, 1);
        }
    }
}
