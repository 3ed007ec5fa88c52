using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Shared settings of dice rewards: the percentage chance that a rolled die comes from the
    /// current character's own dice rather than from the dice any character can get.
    /// </summary>
    [CreateAssetMenu(fileName = "DiceRewardSettings", menuName = "Data/Rewards/DiceRewardSettings", order = 0)]
    public class DiceRewardSettings : ScriptableObject
    {
        [Header("Dice Reward")]
        [SerializeField, Range(0, 100)] private int specificCharDicePercentage = 50;

        public int SpecificCharDicePercentage => specificCharDicePercentage;
    }
}
