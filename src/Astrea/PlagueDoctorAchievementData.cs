/*
 * Unlocks when the total count of one configured die, matched by DiceName, across all listed
 * inventories reaches the threshold. For example, 2 in one inventory and 1 in another give 3.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "PlagueDoctorAchievementData", menuName = "Data/Achievements/PlagueDoctorAchievementData")]
    public class PlagueDoctorAchievementData : AchievementData
    {
        [SerializeField] PlayerDiceInventoryData[] playerDiceInventoryData;
        [SerializeField] Dice plagueDice;

        protected override bool UnlockCustomRequirementCheck()
        {
            var diceAmount = 0;
            for (int i = 0; i < playerDiceInventoryData.Length; i++)
            {
                diceAmount += playerDiceInventoryData[i].GetSpecificDiceAmount(plagueDice.DiceName);
            }
            return diceAmount >= AchievementVariableAmount;
        }
    }
}
