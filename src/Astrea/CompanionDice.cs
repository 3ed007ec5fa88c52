/*
 * Die asset for a companion, holding a link to the Character it belongs to.
 */
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// A sentinel's die.
    /// </summary>
    [CreateAssetMenu(fileName = "Companion Dice", menuName = "Data/Battle/Dice System/Companion Dice")]
    public class CompanionDice : Dice
    {
        [Header("Companion Dice Data")]
        public Character Character;
    }
}
