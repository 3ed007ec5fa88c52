/*
 * Holds a list of ClearingReward assets and finds one by a display-style name, logging a warning
 * and returning null when nothing matches.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ClearingRewardsList", menuName = "Data/Rewards/ClearingRewards List")]
    public class ClearingRewardsList : ScriptableObject
    {
        [SerializeField] private List<ClearingReward> clearingRewards = new List<ClearingReward>();

        public List<ClearingReward> ClearingRewards
        {
            get => clearingRewards;
        }

        public ClearingReward GetClearingReward(string clearingRewardName)
        {
            // Spaces are removed only from the query, and both sides are lowercased. So "Dice
            // Reward" matches an asset named "DiceReward" but not one named "Dice Reward". The
            // first match wins.
            string trimmedName = clearingRewardName.Replace(" ", "").ToLower();

            for (int i = 0; i < clearingRewards.Count; i++)
            {
                if (trimmedName == clearingRewards[i].name.ToLower())
                {
                    return clearingRewards[i];
                }
            }

            Debug.LogWarning("Clearing Reward: " + clearingRewardName + " not found. Searching Name: " 
                                                + trimmedName);
            return null;
        }
    }
}
