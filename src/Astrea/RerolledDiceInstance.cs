/*
 * Pairs a dice instance with how many times it was rerolled, for the reroll achievement tracking
 * in PlayerDiceHolder.
 */
using UnityEngine;

namespace Astrea
{
    [System.Serializable]
    public class RerolledDiceInstance
    {
        public int rerolledAmount;
        public DiceInstance diceInstance;

        public RerolledDiceInstance(int rerolledAmount, DiceInstance diceInstance)
        {
            this.rerolledAmount = rerolledAmount;
            this.diceInstance = diceInstance;
        }
    }
}
