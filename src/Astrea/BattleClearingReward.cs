/*
 * Builds the reward list offered after a battle. When the run modifier manager supplies a specific
 * dice chest, the dice rewards in the base ClearingReward list are swapped for that chest's
 * rewards; otherwise the base list is returned unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "BattleClearingReward", menuName = "Data/Rewards/BattleClearingReward")]
    public class BattleClearingReward : ClearingReward
    {
        protected override Reward[] GetRewards()
        {
            //Only Dices Chest is equipped
            DiceClearingReward onlySpecificChestDiceRunModifierClearingReward = ReferenceSingleton<RunModifiers.RunModifiersManager>.Instance.OnlySpecificChestRunModifierDiceClearingReward;
            if (onlySpecificChestDiceRunModifierClearingReward != null)
            {
                List<Reward> onlySpecificChestDiceClearingDuplicate = onlySpecificChestDiceRunModifierClearingReward.Rewards.DuplicateAsList();

                List<Reward> currentClearingRewardsDuplicate = base.GetRewards().DuplicateAsList();
                // Only the count of DiceReward entries and the position of the first one matter.
                // The first dice slot takes the chest's first reward. With exactly two dice
                // rewards, the slot right after it takes the next chest reward, or is removed when
                // the chest has none left.
                int diceRewardCount = currentClearingRewardsDuplicate.Count(item => item is DiceReward);
                Debug.Log(diceRewardCount);

                if (diceRewardCount == 0)
                {
                    // With no dice slot to replace, the chest is ignored and the base list is
                    // fetched again.
                    return base.GetRewards();
                }

                int indexToInsertDiceReward = currentClearingRewardsDuplicate.FindIndex(item => item is DiceReward);


                currentClearingRewardsDuplicate[indexToInsertDiceReward] = onlySpecificChestDiceClearingDuplicate.PopFirst();


                if (diceRewardCount == 2)
                {
                    if (onlySpecificChestDiceClearingDuplicate.Count > 0)
                    {
                        currentClearingRewardsDuplicate[indexToInsertDiceReward + 1] = onlySpecificChestDiceClearingDuplicate.PopFirst();
                    }
                    else
                    {
                        currentClearingRewardsDuplicate.RemoveAt(indexToInsertDiceReward + 1);
                    }
                }
                else if (diceRewardCount == 1 && onlySpecificChestDiceClearingDuplicate.Count > 0)
                {
                    // With one dice slot and a chest reward still left, the next chest reward is
                    // inserted in front of the first. For example, base [Gold, Dice] with chest
                    // [A, B] becomes [Gold, A] and then [Gold, B, A].
                    currentClearingRewardsDuplicate.Insert(indexToInsertDiceReward, onlySpecificChestDiceClearingDuplicate.PopFirst());
                }

                return currentClearingRewardsDuplicate.ToArray();
            }


            return base.GetRewards();
        }
    }
}
