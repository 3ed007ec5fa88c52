/*
 * Initializes the game once per static lifetime. It chooses the save file by demo mode, then picks
 * the current or backup save by comparing the total playtime read from each. It then builds the
 * save cache, loads progression and unlock state, and sets up the text animation database. A
 * separate static flag, raised by CheckAchievements, makes the next Setup reload all achievements
 * once.
 */
using System.IO;
using GalreNia.Variables;
using UnityEngine;

namespace Astrea
{
    public class GameInitializer : MonoBehaviour
    {
        [Header("Joystick")]
        [SerializeField] BoolReference isJoystick = default;
        [Header("Assets")]
        [SerializeField] SaveSystem saveSystem = default;
        [SerializeField] AchievementsList achievementsList = default;
        [SerializeField] PlayerProgressionData playerProgressionData = default;
        [SerializeField] OmensListsList omensListsList = default;
        [SerializeField] DicesRewardsListsList dicesRewardsListsList = default;
        [SerializeField] CompanionsListsList companionsListsList = default;
        /// <summary>
        /// This flag is static, so it survives scene loads. Only the first Setup call initializes
        /// until ResetInitialize or OnResetGameInitializer clears the flag.
        /// </summary>
        public static bool initialized = false;
        static bool canCheckAchievements = false;
        public static bool isDemo;

        public static void ResetInitialize() => initialized = false;
        public static void CheckAchievements() => canCheckAchievements = true;

        void Awake()
        {
            Setup();
        }

        public void Setup()
        {
            if (!initialized)
            {
                initialized = true;
                isDemo = ReferenceSingleton<AssetsReference>.Instance.GameController.IsDemo;
                Initialize();
            }

            // This check is independent of the initialized flag, so a later Awake still honors a
            // pending CheckAchievements request. The flag is cleared before loading, so each
            // request loads achievements once.
            if (canCheckAchievements)
            {
                canCheckAchievements = false;
                achievementsList.LoadAllAchievements(this);
            }
        }

        public void OnResetGameInitializer()
        {
            initialized = false;
        }

        void Initialize()
        {
            // The save path must be set before FullPath is read below.
            if(ReferenceSingleton<AssetsReference>.Instance.GameController.IsDemo)
            {
                ES3Settings.defaultSettings.path = saveSystem.SaveFileNameDemo;
            }
            else
            {
                ES3Settings.defaultSettings.path = saveSystem.SaveFileName;
            }
            string currentFilePath = ES3Settings.defaultSettings.FullPath;
            string backupFilePath = Path.Combine(Application.persistentDataPath, saveSystem.SaveBackupFileName);

            // A backup with more recorded playtime is restored. Otherwise the current file is
            // cached, falling back to the backup if caching throws.
            if(GetIfNeedsToUseBackupFile(currentFilePath, backupFilePath))
            {
                TryToUseBackupFile();
            }
            else
            {
                try
                {
                    saveSystem.CreateCache();
                }
                catch
                {
                    TryToUseBackupFile();
                }
            }

            saveSystem.CreatePlayerPrefs();
            playerProgressionData.LoadPlayerProgression();
            
            // In the demo, achievements are not loaded, locked lists are not populated, and
            // discovery is only reset to undiscovered.
            if(!ReferenceSingleton<AssetsReference>.Instance.GameController.IsDemo)
            {
                achievementsList.LoadAllAchievements(this);
                omensListsList.SetAllBlessingsToUndiscovered();
                omensListsList.PopulateLockedOmenDatas();
                omensListsList.LoadDiscoveredBlessings();
                dicesRewardsListsList.SetAllDiceToUndiscovered();
                dicesRewardsListsList.PopulateLockedDice();
                dicesRewardsListsList.LoadDiscoveredDice();
                companionsListsList.LoadDiscoveredSentinels();
            }
            else
            {
                omensListsList.SetAllBlessingsToUndiscovered();
                dicesRewardsListsList.SetAllDiceToUndiscovered();
                companionsListsList.SetAllCompanionsToUndiscovered();
            }
         
            Febucci.UI.Core.TAnimBuilder.InitializeGlobalDatabase();
        }

        bool GetIfNeedsToUseBackupFile(string currentFilePath, string backupFilePath)
        {
            // A missing file reads as 0 and an unreadable one as -1. A current file at -1
            // therefore loses to a backup at 3600.5, which is then restored. When the values are
            // equal, the current file is kept.
            float totalPlaytimeCurrentFile = GetCurrentTotalPlayTime(currentFilePath);
            float totalPlaytimeBackupFile = GetCurrentTotalPlayTime(backupFilePath);
            print ("totalPlaytimeCurrentFile: " + totalPlaytimeCurrentFile + " totalPlaytimeBackupFile: " + totalPlaytimeBackupFile);
            return totalPlaytimeCurrentFile < totalPlaytimeBackupFile;
        }

        /// <summary>
        /// Scans the file as text, line by line. The first line containing "TotalPlaytimeData"
        /// marks the key, and the next line after it that contains "value" holds the number.
        /// </summary>
        static float GetCurrentTotalPlayTime(string filePath)
        {
            if(!File.Exists(filePath)) return 0;

            float totalPlaytime = 0;

            try
            {
                string playTime = string.Empty;

                using (FileStream fs = File.OpenRead(filePath))
                using (StreamReader reader = new StreamReader(fs, System.Text.Encoding.UTF8, true, 128))
                {
                    string line;
                    bool foundPlayTimeKey = false;
                    bool foundPlaytime = false;
                    while ((line = reader.ReadLine()) != null)
                    {
                        if(foundPlaytime) break;
                        if (line.Contains("TotalPlaytimeData") && !foundPlayTimeKey)
                        {
                            foundPlayTimeKey = true;
                            continue;
                        }
                        if(foundPlayTimeKey && line.Contains("value"))
                        {
                            playTime = line;
                            foundPlaytime = true;
                        }
                    }
                }

                if (playTime != string.Empty)
                {
                    // Keeps the text after the second colon and before the first closing brace, so
                    // "a:b:12.5}" becomes "12.5". A missing brace or bad number throws and ends in
                    // the catch, which returns -1.
                    playTime = playTime.Substring(playTime.IndexOf(":") + 1);
                    playTime = playTime.Substring(playTime.IndexOf(":") + 1);
                    int indexToCut = playTime.IndexOf("}");
                    playTime = playTime.Substring(0, indexToCut);
                    // Invariant culture makes a '.' decimal separator parse the same way on every
                    // system locale.
                    totalPlaytime = float.Parse(playTime, System.Globalization.CultureInfo.InvariantCulture);
                }
            }
            catch (System.Exception e)
            {
                Debug.Log("GetCurrentTotalPlayTime Exception: " + e);
                totalPlaytime = -1;
            }

            return totalPlaytime;
        }

        System.IO.FileInfo GetFileInfo(string filePath)
        {
            if(File.Exists(filePath)) return new System.IO.FileInfo(filePath);
            return null;
        }

        void TryToUseBackupFile()
        {
            // If restoring fails, the save system's file is deleted before the cache is created on
            // the next call.
            if(saveSystem.TryToRestoreBackupFile())
                Debug.Log("Backup restored.");
            else
            {
                saveSystem.DeleteFile();
                Debug.LogError("Backup could not be restored as no backup exists.");
            }  

            saveSystem.CreateCache();
        }
    }
}
