/*
 * Holds achievement data assets in two groups, an overall list and per-character lists, and runs
 * every operation across both. LoadAllAchievements reloads the saved unlocked set through the save
 * system, then has each achievement refresh its own unlocked state. The counting and percentage
 * methods read IsUnlocked on each entry. Their forPercentage flag skips entries marked
 * DontCountTowardsPercentageProgression. CheckArchOracleAchievementUnlock unlocks a separate
 * achievement once fewer than two listed entries are still locked. The two lock methods reset
 * progress either locally through the save system or on Steam's stats.
 */
using System.Collections.Generic;
using Astrea;
using NaughtyAttributes;
using Steamworks;
using UnityEngine;

[CreateAssetMenu(fileName = "AchievementsList", menuName = "Data/Achievements/Achievements List")]
public class AchievementsList : ScriptableObject
{
    [Header("Achievements")]
    public List<AchievementData> achievementDatas;
    public List<CharacterAchievementDataList> characterAchievementDataList;

    [System.Serializable]
    public class CharacterAchievementDataList
    {
        public Character character;
        public List<AchievementData> achievementDatas;
    }

    [Header("Assets")]
    [SerializeField] private SaveSystem saveSystem;

    [Header("Arch Oracle Achievement")]
    [SerializeField] private AchievementData archOracleAchievementData;

    [Button]
    public void LoadAllAchievements(GameInitializer gameInitializer)
    {
        Debug.Log("LoadAllAchievements");
        
        // Loads the saved unlocked achievements list
        saveSystem.LoadUnlockedAchievements();

        // Loads the data of the achievements that are locked or unlocked from the file and ensures that are on the same state as Steam
        for (int i = 0; i < achievementDatas.Count; i++)
        {
            achievementDatas[i].LoadAchievementUnlocked(gameInitializer);
        }
        
        // Character achievements get the same refresh, so both groups reflect the loaded state
        // before anything counts them.
        for (int i = 0; i < characterAchievementDataList.Count; i++)
        {
            for (int j = 0; j < characterAchievementDataList[i].achievementDatas.Count; j++)
            {
                characterAchievementDataList[i].achievementDatas[j].LoadAchievementUnlocked(gameInitializer);
            }
        }
    }

    /// <summary>
    /// Checks if the Arch Oracle Achievement should be unlocked
    /// </summary>
    public void CheckArchOracleAchievementUnlock()
    {
        // The scan only runs while the Arch Oracle achievement is still locked; once it is
        // unlocked this method does nothing.
        if (!archOracleAchievementData.IsUnlocked())
        {
            int lockedAchievements = 0;

            for (int i = 0; i < achievementDatas.Count; i++)
            {
                if (!achievementDatas[i].IsUnlocked())
                {
                    lockedAchievements++;
                }

                // The scan stops as soon as a second locked entry is found, because the unlock can
                // no longer happen. For example, one locked overall entry gives a count of 1 and
                // scanning continues into the character lists.
                if (lockedAchievements == 2)
                {
                    return;
                }
            }

            // The counter carries over from the overall loop, so the two-locked limit applies
            // across both groups together.
            for (int i = 0; i < characterAchievementDataList.Count; i++)
            for (int j = 0; j < characterAchievementDataList[i].achievementDatas.Count; j++)
            {
                if (!characterAchievementDataList[i].achievementDatas[j].IsUnlocked())
                {
                    lockedAchievements++;
                }

                if (lockedAchievements == 2)
                {
                    return;
                }
            }
            
            // This line is reached only when zero or one entries across both groups are locked.
            archOracleAchievementData.Unlock(true);
        }
    }

    /// <summary>
    /// Counts unlocked entries in both groups. With forPercentage true, an unlocked entry flagged
    /// DontCountTowardsPercentageProgression is not counted.
    /// </summary>
    public int GetAchievementsUnlockedAmount(bool forPercentage = false)
    {
        int counter = 0;
        
        for (int i = 0; i < achievementDatas.Count; i++)
        {
            if (achievementDatas[i].IsUnlocked())
            {
                if(!forPercentage || !achievementDatas[i].DontCountTowardsPercentageProgression)
                    counter++;
            }
        }
        
        for (int i = 0; i < characterAchievementDataList.Count; i++)
        for (int j = 0; j < characterAchievementDataList[i].achievementDatas.Count; j++)
        {
            // Each character entry is refreshed with a null initializer just before it is tested;
            // overall entries are read as they are.
            characterAchievementDataList[i].achievementDatas[j].LoadAchievementUnlocked(null);
            if (characterAchievementDataList[i].achievementDatas[j].IsUnlocked())
            {
                if(!forPercentage || !characterAchievementDataList[i].achievementDatas[j].DontCountTowardsPercentageProgression)
                    counter++;
            }
        }

        return counter;
    }

    /// <summary>
    /// Uses the same filter as GetAchievementsUnlockedAmount but without the unlocked test, so the
    /// two serve as matching numerator and denominator.
    /// </summary>
    public int GetTotalAchievementsAmount(bool forPercentage = false)
    {
        int counter = 0;


        for (int i = 0; i < characterAchievementDataList.Count; i++)
        for (int j = 0; j < characterAchievementDataList[i].achievementDatas.Count; j++)
        {
            if(!forPercentage || !characterAchievementDataList[i].achievementDatas[j].DontCountTowardsPercentageProgression)
                counter++;
        }
        
        // Count the number of overall achievements
        for (int i = 0; i < achievementDatas.Count; i++)
        {
            if(!forPercentage || !achievementDatas[i].DontCountTowardsPercentageProgression)
                counter++;
        }
        
        return counter;
    }

    /// <summary>
    /// None Steam
    /// </summary>
    [Button]
    public void LockAllAchievementsNoSteam()
    {
        // This reset is local only: the cache is created, the in-memory name list is emptied,
        // every entry in both groups is locked, and the result is saved. Steam stats are left
        // untouched.
        saveSystem.CreateCache();

        UnlockedAchievements.Clear();

        for (int i = 0; i < achievementDatas.Count; i++)
        {
            achievementDatas[i].LockNoSteamAllAchievements();
        }

        for (int i = 0; i < characterAchievementDataList.Count; i++)
        {
            for (int j = 0; j < characterAchievementDataList[i].achievementDatas.Count; j++)
            {
                characterAchievementDataList[i].achievementDatas[j].LockNoSteamAllAchievements();
            }
        }

        saveSystem.SaveUnlockedAchievements(true);
    }

    [Button]
    public void LockAllAchievementsSteam()
    {
        // ResetAllStats(true) also clears Steam achievements, and StoreStats then sends the reset
        // to Steam.
        SteamUserStats.ResetAllStats(true);
        SteamUserStats.StoreStats();
    }

    /// <summary>
    /// Names of unlocked achievements kept in memory; LockAllAchievementsNoSteam empties it.
    /// </summary>
    public List<string> UnlockedAchievements = new List<string>();
    
    public float GetUnlockedAchievementsPercentage()
    {
        // The float cast avoids integer division. For example, 12 countable unlocked out of 40
        // gives 0.3. With no countable entries the result is 0f/0, which is NaN.
        return ((float) GetAchievementsUnlockedAmount(true) / GetTotalAchievementsAmount(true));
    }
    
    /// <summary>
    /// Uses the first list whose character matches; an unmatched character returns 0. Flagged
    /// entries are left out of both the count and the total. For example, 5 entries with 1 flagged
    /// and 2 of the rest unlocked gives 2 / 4 = 0.5.
    /// </summary>
    public float GetCharacterUnlockedAchievementsPercentage(Character character)
    {
        for (int i = 0; i < characterAchievementDataList.Count; i++)
        {
            if (characterAchievementDataList[i].character == character)
            {
                CharacterAchievementDataList temp = characterAchievementDataList[i];

                float counter = 0;
                float totalAchievements = 0;
                
                for (int j = 0; j < temp.achievementDatas.Count; j++)
                {
                    if (!temp.achievementDatas[j].DontCountTowardsPercentageProgression)
                    {
                        if (temp.achievementDatas[j].IsUnlocked())
                        {
                            counter++;
                        }

                        totalAchievements++;
                    }
                }

                // If every entry is flagged or the list is empty, this divides 0 by 0 and returns
                // NaN.
                return counter / totalAchievements;
            }
        }

        return 0;
    }
}
