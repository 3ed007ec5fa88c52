using UnityEngine;


namespace Astrea
{
    // Corrupted Animal Dice
    [CreateAssetMenu(menuName = "Data/Battle/Dice System/Corrupted Animal Dice")]
    public class CorruptedAnimalDice : Dice
    {

    }

}
