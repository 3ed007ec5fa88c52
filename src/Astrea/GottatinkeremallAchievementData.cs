/*
 * Tracks distinct companions collected, by asset name. When the count reaches the threshold, the
 * achievement unlocks and progress resets.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "GottatinkeremallAchievementData", menuName = "Data/Achievements/GottatinkeremallAchievementData")]
    public class GottatinkeremallAchievementData : AchievementData
    {
        public List<string> gottatinkeremallCompanionsCollectedList;

        public void NewCompanionAcquiredAddToGottatinkeremallCompanionsCollectedList(CompanionData companionData)
        {
            // A name already on the list is not added again, so acquiring the same companion twice
            // does not raise the count.
            gottatinkeremallCompanionsCollectedList.AddIfNotAlreadyOnList(companionData.name);
            if(gottatinkeremallCompanionsCollectedList.Count >= AchievementVariableAmount)
            {
                // The saved list string is deleted before unlocking and the in-memory list is
                // cleared after it, so collecting starts from empty again.
                saveSystem.DeleteGottatinkeremallCompanionsCollectedListSaveString();
                Unlock(true);
                gottatinkeremallCompanionsCollectedList.Clear();  
            }
        }
    }
}
