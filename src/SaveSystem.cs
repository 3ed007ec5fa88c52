/*
 * Persists run state, per-character progression, discovery lists, achievements, tutorial flags,
 * settings and mod selections through ES3, as a ScriptableObject asset wired to the data assets it
 * reads and writes. Most keys go to the location held in cacheES3Settings, which CreateCache
 * points at the ES3 cache; those writes reach disk only when StoreCachedFile runs, directly or
 * through a saveAndStoreCache flag. Audio, resolution, screen mode, vsync, fps and quality keys go
 * through playerPrefsES3Settings instead, which CreatePlayerPrefs sets up. Runtime objects are
 * flattened into name-based records serialized with JsonUtility, and loaders clear their target,
 * then resolve the names back through lookup lists. OnStartSave and OnStopSave bracket some of the
 * saves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Astrea;
using Astrea.BattleActions;
using GalreNia.Events;
using GalreNia.Variables;
using NaughtyAttributes;
using UnityEngine;

/// <summary>
/// Created as an asset from the Tools/SaveSystem menu. Every serialized reference below is
/// dereferenced without a null check, so each one must be assigned on that asset.
/// </summary>
[CreateAssetMenu(menuName = "Tools/SaveSystem")]
public class SaveSystem : ScriptableObject
{
    /// <summary>
    /// Nothing in this class passes these file names to ES3. They are exposed through the
    /// properties below for other code to use.
    /// </summary>
    private const string saveFileName = "SaveFile.sav";
    /// <summary>
    /// Appends ".bac" to the base name, giving "SaveFile.sav.bac".
    /// </summary>
    private const string saveBackupFileName = saveFileName + ".bac";
    public string SaveFileName => saveFileName;
    /// <summary>
    /// Replaces ".sav" in the base name, so "SaveFile.sav" becomes "SaveFileDemo.sav".
    /// </summary>
    public string SaveFileNameDemo => saveFileName.Replace(".sav", "Demo.sav");
    public string SaveBackupFileName => saveBackupFileName;
    
    [Header("Auto Save Feedback")]
    
    [SerializeField] private VoidEvent OnStartSave;
    /// <summary>
    /// Raised once a save has finished, always paired with a preceding OnStartSave raise in the
    /// same method.
    /// </summary>
    [SerializeField] private VoidEvent OnStopSave;
    
    /// <summary>
    /// Lets outside code bracket a save of its own with the same feedback events.
    /// </summary>
    public void RaiseOnStarSaveEvent()
    {
        OnStartSave.Raise();
    }
    
    public void RaiseOnStopSaveEvent()
    {
        OnStopSave.Raise();
    }
    
    /// <summary>
    /// Null until CreateCache runs and again after ClearCache. SaveKey, LoadKey, HasKey and
    /// DeleteKey all pass it to ES3, so it decides where most keys are read and written.
    /// </summary>
    private ES3Settings cacheES3Settings;

    public bool HasCache => cacheES3Settings != null;

    /// <summary>
    /// Asks ES3 to restore the backup of the default settings path and returns ES3's success
    /// result. It pairs with StoreBackupFile, which creates that backup.
    /// </summary>
    public bool TryToRestoreBackupFile()
    {
        if (ES3.RestoreBackup(ES3Settings.defaultSettings.path)) return true;
        return false;
    }

    /// <summary>
    /// With saveAndStoreCache set, this writes the key and then flushes the whole cache to disk.
    /// Every pending cached key is flushed, not only this one.
    /// </summary>
    private void SaveKey<T>(string key, T objectToSave, bool saveAndStoreCache = false)
    {
        ES3.Save(key, objectToSave, cacheES3Settings);
        
        if (saveAndStoreCache) StoreCachedFile();
    }
    
    /// <summary>
    /// Removes the key both from the cached location and from the default ES3 location. This way it
    /// disappears from whichever copy is read next.
    /// </summary>
    private void DeleteKey(string key)
    {
        ES3.DeleteKey(key, cacheES3Settings);
        ES3.DeleteKey(key);
    }

    /// <summary>
    /// This overload has no fallback for a missing key. Callers that may face an absent key use the
    /// overload below or check HasKey first.
    /// </summary>
    private T LoadKey<T>(string key) => ES3.Load<T>(key, cacheES3Settings);
    /// <summary>
    /// Returns defaultValue when the key is absent. Most loaders in this class go through this
    /// overload.
    /// </summary>
    private T LoadKey<T>(string key, T defaultValue) => ES3.Load(key, defaultValue, cacheES3Settings);

    /// <summary>
    /// Checks only the location named by cacheES3Settings, not the PlayerPrefs store.
    /// </summary>
    public bool HasKey(string key)
    {
        return ES3.KeyExists(key, cacheES3Settings);
    }
    
    [Button]
    public void CreateCache()
    {
        // ES3.CacheFile loads the default file into memory first. The cache settings created next
        // therefore start from the file's current contents.
        ES3.CacheFile();

        cacheES3Settings = new ES3Settings(ES3.Location.Cache);
    }

    /// <summary>
    /// Drops only the reference. Nothing is stored, so any cached writes not yet flushed by
    /// StoreCachedFile are not written by this call. HasCache turns false afterwards.
    /// </summary>
    public void ClearCache()
    {
        cacheES3Settings = null;
    }

    [Button]
    public void StoreCachedFile()
    {
        // Writes the entire ES3 cache to its file. Every method with a saveAndStoreCache or
        // storeCachedFile flag ends up here.
        ES3.StoreCachedFile();
    }
    
    /// <summary>
    /// Null until CreatePlayerPrefs runs. It routes the settings keys in the Settings region to
    /// PlayerPrefs instead of the cached file.
    /// </summary>
    private ES3Settings playerPrefsES3Settings;

    private void SaveKeyOnPlayerPrefs<T>(string key, T objectToSave)
    {
        ES3.Save(key, objectToSave, playerPrefsES3Settings);
    }
    
    private void DeleteKeyOnPlayerPrefs(string key)
    {
        ES3.DeleteKey(key, playerPrefsES3Settings);
    }

    private T LoadKeyOnPlayerPrefs<T>(string key) => ES3.Load<T>(key, playerPrefsES3Settings);
    private T LoadKeyOnPlayerPrefs<T>(string key, T defaultValue) => ES3.Load(key, defaultValue, playerPrefsES3Settings);

    public bool HasKeyOnPlayerPrefs(string key)
    {
        return ES3.KeyExists(key, playerPrefsES3Settings);
    }

    public void CreatePlayerPrefs()
    {
        playerPrefsES3Settings = new ES3Settings(ES3.Location.PlayerPrefs);
    }
    
    [Button]
    public void StoreBackupFile()
    {
        // Makes an ES3 backup of the default file, which TryToRestoreBackupFile can bring back
        // later.
        ES3.CreateBackup();
    }

    [Button]
    public void DeleteFile()
    {
        // Deletes the cached file only when a cache exists, then deletes the default file.
        // cacheES3Settings stays set afterwards.
        if (cacheES3Settings != null) ES3.DeleteFile(cacheES3Settings);
        ES3.DeleteFile();
    }
    
    /// <summary>
    /// Writes every part of a run snapshot into the cache, then flushes once at the end.
    /// SaveGold(true) and SaveCurrentCharacter(true) inside SavePlayerRun also flush partway
    /// through, so earlier parts may reach disk before the later ones.
    /// </summary>
    public void SaveRunData()
    {
        OnStartSave.Raise();

        SaveRunSeed(false);
        
        SaveMapPlayerTrackerMapHistory();

        SavePlayerRun();

        SaveDiceInventory();

        SaveCompanion();

        SaveOmen();

        StoreCachedFile();

        OnStopSave.Raise();
    }
    
    /// <summary>
    /// The same snapshot as SaveRunData, minus the run seed and the map tracker and map history.
    /// </summary>
    public void SaveDiceInventoryCompanionOmenPlayerRun()
    {
        OnStartSave.Raise();

        SavePlayerRun();

        SaveDiceInventory();

        SaveCompanion();

        SaveOmen();

        StoreCachedFile();

        OnStopSave.Raise();
    }
    
    /// <summary>
    /// SaveOmen only writes to the cache. SaveGold(true) then flushes the cache, so both parts
    /// reach disk in that single flush.
    /// </summary>
    public void SaveOmenAndGold()
    {
        OnStartSave.Raise();
        
        SaveOmen();

        SaveGold(true);
        
        OnStopSave.Raise();
    }
    
    /// <summary>
    /// Writes the Astrea flag, the score items and the map history into the cache only. Nothing is
    /// flushed here, so a later StoreCachedFile is needed for these to reach disk.
    /// </summary>
    public void AstreaFirstPhaseBattleWonSave()
    {
        SaveAstreaFirstPhaseDefeatedStartBattleOnAstreaSecondPhase();

        SaveScoreXPItemDatas();
        
        SaveMapHistory(false);
    }
    
    /// <summary>
    /// Same cache-only pattern as AstreaFirstPhaseBattleWonSave, using the hidden anomaly
    /// first-boss flag. Nothing is flushed here either.
    /// </summary>
    public void HiddenAnomalyLevelFirstBossDefeatedSave()
    {
        SaveHiddenAnomalyLevelFirstBossDefeatedStartBattleOnSecondBoss();
        
        SaveScoreXPItemDatas();
        
        SaveMapHistory(false);
    }
    
    /// <summary>
    /// Restores the map first, then the player run, which sets the seed and the current character.
    /// Dice, companions and omens follow. The dice, companion and omen loaders read their keys with
    /// no default value.
    /// </summary>
    [Button]
    public void LoadRunData()
    {
        LoadMapPlayerTrackerAndMapHistoryAndRepeatedEvents();
        LoadPlayerRun();
        LoadDiceInventory();
        LoadCompanion();
        LoadOmen();
    }

    #region RunSeed
    
    /// <summary>
    /// Key for the run seed. HasRunSeedKey tests it, and DeleteRunSeedSave removes it.
    /// </summary>
    private const string runSeedSaveString = "RunSeedSave";
    
    public void SaveRunSeed(bool saveAndStoreCache)
    {
        // Stores the value from playerRunData.GetSeed(). LoadRunSeed writes it back through
        // RunSeedIntReference.
        SaveKey(runSeedSaveString, playerRunData.GetSeed(), saveAndStoreCache);
    }
    
    public void LoadRunSeed()
    {
        playerRunData.RunSeedIntReference.SetValue(LoadKey<int>(runSeedSaveString));
    }
    
    /// <summary>
    /// savingFeedback only controls the bracketing events. The deletion itself is never followed by
    /// a flush here.
    /// </summary>
    public void DeleteRunSeedSave(bool savingFeedback)
    {
        if (savingFeedback) OnStartSave.Raise();

        DeleteKey(runSeedSaveString);
        
        if (savingFeedback) OnStopSave.Raise();
    }
    
    public bool HasRunSeedKey()
    {
        return HasKey(runSeedSaveString);
    }

    #endregion
    
    #region MapAndMapHistory

    [Header("Map Save")] 
    
    [SerializeField] private MapHandler mapHandler;

    /// <summary>
    /// The map tracker, the map history and the repeated events are each stored as a JSON string
    /// under their own key.
    /// </summary>
    private const string mapPlayerTrackerSaveString = "MapPlayerTrackerSave";
    /// <summary>
    /// Holds a single bool written by SaveOnBattle and read by IsOnBattle.
    /// </summary>
    private const string onBattleSaveString = "OnBattleSave";
    private const string mapHistorySaveString = "MapHistorySave";

    [SerializeField] private RepeatedEventsList repeatedEventsList;

    private const string repeatedEventsString = "repeatedEvents";
    
    private void SaveMapPlayerTrackerMapHistory()
    {
        SaveMapPlayerTracker(false, false);
        SaveMapHistory(false);
    }

    /// <summary>
    /// Feedback events bracket only the tracker write. Repeated events are written after
    /// OnStopSave, and neither write is flushed.
    /// </summary>
    public void SaveMapPlayerTrackerRepeatedEvents()
    {
        SaveMapPlayerTracker(true, false);
        SaveRepeatedEvents(false);
    }

    public void SaveMapPlayerTracker(bool saveFeedback, bool saveAndStoreCache)
    {
        if (saveFeedback) OnStartSave.Raise();
        
        // Serializes the live tracker object from mapHandler with JsonUtility, so the key holds a
        // JSON string rather than the object itself.
        var mapPlayerTrackerJson = JsonUtility.ToJson(mapHandler.MapPlayerTracker);
        SaveKey(mapPlayerTrackerSaveString, mapPlayerTrackerJson, saveAndStoreCache);
        
        if (saveFeedback) OnStopSave.Raise();
    }
    
    private void LoadMapPlayerTrackerAndMapHistoryAndRepeatedEvents()
    {
        LoadMapPlayerTracker();
        LoadMapHistory();
        LoadRepeatedEvents();
    }
    
    private void LoadMapPlayerTracker()
    {
        // Overwrites the existing tracker instance in place instead of replacing it. An absent key
        // supplies "" as the JSON.
        JsonUtility.FromJsonOverwrite(LoadKey(mapPlayerTrackerSaveString, ""), mapHandler.MapPlayerTracker);
    }

    [Button]
    public void LoadMapHistory()
    {
        // Overwrites mapHandler.MapHistory.AreaDatas in place from the saved JSON, with "" when
        // the key is absent.
        JsonUtility.FromJsonOverwrite(LoadKey(mapHistorySaveString, ""), mapHandler.MapHistory.AreaDatas);
    }
    
    public void SaveMapHistory(bool saveAndStoreCache)
    {
        var mapHistoryJson = JsonUtility.ToJson(mapHandler.MapHistory.AreaDatas);
        SaveKey(mapHistorySaveString, mapHistoryJson, saveAndStoreCache);
    }

    public void SaveOnBattle(bool value)
    {
        // Flushes right away, so the on-battle flag reaches disk as soon as it changes.
        SaveKey(onBattleSaveString, value, true);
    }

    public bool IsOnBattle()
    {
        // Returns false when the flag was never saved.
        return LoadKey(onBattleSaveString, false);
    }

    public void SaveRepeatedEvents(bool saveAndStoreCache)
    {
        var repeatedEventsJson = JsonUtility.ToJson(repeatedEventsList.data);
        SaveKey(repeatedEventsString, repeatedEventsJson, saveAndStoreCache);
    }
    
    private void LoadRepeatedEvents()
    {
        // Empties the live list before it is overwritten from the saved JSON. The overwrite target
        // is the same data object that SaveRepeatedEvents serializes.
        repeatedEventsList.data.value.Clear();
        JsonUtility.FromJsonOverwrite(LoadKey(repeatedEventsString, ""), repeatedEventsList.data);
    }

    #endregion
    
    #region PlayerRun

    [Header("Player Run Save")]
    
    [SerializeField] private PlayerRunData playerRunData;

    /// <summary>
    /// Keys for the simple per-run values. SavePlayerRun writes each one and LoadPlayerRun reads it
    /// back, with 0 or an empty value as the default.
    /// </summary>
    private const string lastRunTotalTimeSaveString = "LastRunTotalTimeSave";
    private const string currentHeartsSaveString = "CurrentHeartsSave";
    private const string currentMaxHeartsSaveString = "CurrentMaxHeartsSave";
    private const string currentGoldSaveString = "CurrentGoldSave";
    private const string sentinelShopRewardTimesVisitedSaveString = "SentinelShopRewardTimesVisitedSave";
    private const string destroyDiceShopItemBoughtSaveString = "DestroyDiceShopItemBoughtCounterSave";
    private const string duplicateDiceShopItemBoughtSaveString = "DuplicateDiceShopItemBoughtSave";
    private const string highestPurificationSaveString = "HighestPurification";
        
    private const string diceFacesForgedAmountSaveString = "DiceFacesForgedAmount";
    private const string diceDestroyedAmountSaveString = "DiceDestroyedAmount";
    private const string diceDuplicatedAmountSaveString = "DiceDuplicatedAmount";
    private const string virtuesUsedAmountSaveString = "VirtuesUsedAmount";

    [SerializeField] private PlayerData playerData;
    [SerializeField] private CharactersList charactersList;
    /// <summary>
    /// The Astrea flag is written only by
    /// SaveAstreaFirstPhaseDefeatedStartBattleOnAstreaSecondPhase but is read in LoadPlayerRun.
    /// </summary>
    private const string astreaFirstPhaseDefeatedStartBattleOnAstreaSecondPhaseSaveString = "AstreaFirstPhaseDefeatedStartBattleOnAstreaSecondPhaseSave";
    
    /// <summary>
    /// Written by SaveHiddenAnomalyLevelSecondBossPackageName and read into playerData by
    /// LoadPlayerRun, with "" as the default.
    /// </summary>
    private const string HiddenAnomalyLevelSecondBossPackageNameSaveString = "HiddenAnomalyLevelSecondBossPackageName";
    private const string hiddenAnomalyLevelFirstBossDefeatedStartBattleOnSecondBossSaveString = "HiddenAnomalyLevelFirstBossDefeatedStartBattleOnSecondBoss";
    private const string characterSaveString = "CharacterSave";
    
    [SerializeField] private PlayerScoreXPData playerScoreXPData;
    [SerializeField] private ScoreXPItemDataList scoreXPItemDataList;
    private const string scoreXPItemDatasSaveString = "ScoreXPItemDatasSave";
    private const string heartsSacrificedCounterSaveString = "HeartsSacrificedCounterSave";
    private const string heartsLostOnBattleCounterSaveString = "HeartsLostOnBattleCounterSave";

    /// <summary>
    /// Its collected-companions list is saved and loaded only while the achievement reports it is
    /// not unlocked.
    /// </summary>
    [SerializeField] private GottatinkeremallAchievementData gottatinkeremallAchievementData;
    
    /// <summary>
    /// Saved and restored only when the current character's name is "Orion".
    /// </summary>
    [SerializeField] private IntReference activeStarIndexIntReference;
    private const string orionCurrentActiveOrbSaveString = "OrionCurrentActiveOrb";
    
    private const string starShardsSpentAmountSaveString = "StarShardsSpentAmountSave";
    
    private const string gottatinkeremallCompanionsCollectedListSaveString = "GottatinkeremallCompanionsCollectedListSave";
    
    private void SavePlayerRun()
    {
        SaveLastRunTotalTime();
        SaveKey(currentHeartsSaveString, playerData.CurrentPlayerHearts);
        SaveKey(currentMaxHeartsSaveString, playerData.CurrentPlayerMaxHearts);
        // The true flag flushes the cache partway through this method, along with every key
        // written before it.
        SaveGold(true);
        SaveKey(sentinelShopRewardTimesVisitedSaveString, playerData.SentinelShopOrRewardTimesVisitedCounter);
        SaveKey(destroyDiceShopItemBoughtSaveString, playerData.DestroyDiceShopItemBoughtCounter);
        SaveKey(duplicateDiceShopItemBoughtSaveString, playerData.DuplicateDiceShopItemBoughtCounter);

        // Stores the character by asset name and flushes again. LoadPlayerRun later resolves that
        // name through charactersList.
        SaveCurrentCharacter(true);
        SaveScoreXPItemDatas();
        SaveKey(heartsSacrificedCounterSaveString, playerScoreXPData.HeartsSacrificedCounter);
        SaveKey(heartsLostOnBattleCounterSaveString, playerScoreXPData.HeartsLostOnBattleCounter);
        
        // For other characters this key is left as it is, so a value from an earlier Orion run can
        // stay in the save.
        if(playerData.CurrentCharacter.name == "Orion") SaveKey(orionCurrentActiveOrbSaveString, activeStarIndexIntReference.Value);
        
        SaveKey(highestPurificationSaveString, playerData.HighestPurification);
        SaveKey(diceFacesForgedAmountSaveString, playerData.DiceFacesForgedAmount);
        SaveKey(diceDestroyedAmountSaveString, playerData.DiceDestroyedAmount);
        SaveKey(diceDuplicatedAmountSaveString, playerData.DiceDuplicatedAmount);
        SaveKey(virtuesUsedAmountSaveString, playerData.VirtuesUsedAmount);
        SaveKey(starShardsSpentAmountSaveString, playerData.StarShardsSpentAmount);
        
        // Skips saving when the list is empty or the achievement is unlocked. In those cases the
        // previously saved list, if any, stays under the key.
        if (gottatinkeremallAchievementData.gottatinkeremallCompanionsCollectedList.Count > 0 && 
            !gottatinkeremallAchievementData.IsUnlocked())
            SaveKey(gottatinkeremallCompanionsCollectedListSaveString, gottatinkeremallAchievementData.gottatinkeremallCompanionsCollectedList);
    }
    
    private void LoadPlayerRun()
    {
        // Restores the seed before everything else, through the same key SaveRunSeed writes.
        LoadRunSeed();
        playerRunData.RunTotalTime = LoadKey(lastRunTotalTimeSaveString, 0.0f);
        playerData.CurrentPlayerHearts = LoadKey(currentHeartsSaveString, 0);
        playerData.CurrentPlayerMaxHearts = LoadKey(currentMaxHeartsSaveString, 0);
        playerData.CurrentGold = LoadKey(currentGoldSaveString, 0);
        playerData.SentinelShopOrRewardTimesVisitedCounter = LoadKey(sentinelShopRewardTimesVisitedSaveString, 0);
        playerData.DestroyDiceShopItemBoughtCounter = LoadKey(destroyDiceShopItemBoughtSaveString, 0);
        playerData.DuplicateDiceShopItemBoughtCounter = LoadKey(duplicateDiceShopItemBoughtSaveString, 0);
        // Resolves the saved character name through charactersList, using "" when the key is
        // absent. The Orion check and LoadAnomalyAndAstreaLevel below both read
        // playerData.CurrentCharacter, so they must stay after this line.
        playerData.SetCurrentCharacter(charactersList.GetCharacter(LoadKey(characterSaveString, "")));
        playerData.AstreaFirstPhaseDefeatedStartBattleOnAstreaSecondPhase = LoadKey(astreaFirstPhaseDefeatedStartBattleOnAstreaSecondPhaseSaveString, false);
        playerData.HiddenAnomalyLevelSecondBossPackageName = LoadKey(HiddenAnomalyLevelSecondBossPackageNameSaveString, "");
        playerData.HiddenAnomalyLevelFirstBossDefeatedStartBattleOnSecondBoss = LoadKey(hiddenAnomalyLevelFirstBossDefeatedStartBattleOnSecondBossSaveString, false);
        
        // Reads the current anomaly and Astrea levels for the character just restored.
        LoadAnomalyAndAstreaLevel();
        
        LoadScoreXPItemDatas();
        playerScoreXPData.HeartsSacrificedCounter = LoadKey(heartsSacrificedCounterSaveString, 0);
        playerScoreXPData.HeartsLostOnBattleCounter = LoadKey(heartsLostOnBattleCounterSaveString, 0);
        if(playerData.CurrentCharacter.name == "Orion") activeStarIndexIntReference.SetValue(LoadKey(orionCurrentActiveOrbSaveString, 0));
        
        playerData.HighestPurification = LoadKey(highestPurificationSaveString, 0);
        playerData.DiceFacesForgedAmount = LoadKey(diceFacesForgedAmountSaveString, 0);
        playerData.DiceDestroyedAmount = LoadKey(diceDestroyedAmountSaveString, 0);
        playerData.DiceDuplicatedAmount = LoadKey(diceDuplicatedAmountSaveString, 0);
        playerData.VirtuesUsedAmount = LoadKey(virtuesUsedAmountSaveString, 0);
        playerData.StarShardsSpentAmount = LoadKey(starShardsSpentAmountSaveString, 0);

        // These two flags come from the tutorial keys rather than from run keys, so they are not
        // cleared along with run data.
        playerData.DisableSentinelDiceTutorialRunWarning = IsSentinelTutorialWarningPlayed();
        
        playerData.SentinelShopTutorialShowed = IsSentinelShopTutorialShowed();
        
        // While the achievement is unlocked, the in-memory list is left untouched. Otherwise it
        // becomes the saved list, or a new empty list when none exists.
        if (!gottatinkeremallAchievementData.IsUnlocked())
        {
            gottatinkeremallAchievementData.gottatinkeremallCompanionsCollectedList = LoadKey(gottatinkeremallCompanionsCollectedListSaveString, new List<string>());
        }
    }
    
    public void SaveLastRunTotalTime()
    {
        SaveKey(lastRunTotalTimeSaveString, playerRunData.RunTotalTime);
    }
    
    public void DeleteStarShardsSpentAmountSaveString()
    {
        DeleteKey(starShardsSpentAmountSaveString);
    }
    
    public void DeleteGottatinkeremallCompanionsCollectedListSaveString() 
    {
        DeleteKey(gottatinkeremallCompanionsCollectedListSaveString);
    }

    /// <summary>
    /// The flag decides whether the gold write is flushed right away. SavePlayerRun and
    /// SaveOmenAndGold both pass true.
    /// </summary>
    public void SaveGold(bool saveAndStoreCache)
    {
        SaveKey(currentGoldSaveString, playerData.CurrentGold, saveAndStoreCache);
    }
    
    /// <summary>
    /// Only the character asset's name is stored, not the object.
    /// </summary>
    public void SaveCurrentCharacter(bool saveAndStoreCache)
    {
        SaveKey(characterSaveString, playerData.CurrentCharacter.name, saveAndStoreCache);
    }
    
    /// <summary>
    /// Flattens each runtime score item into a record of its data asset's name and amount. For
    /// example, an entry whose data asset is named "Gem" with an amount of 3 becomes ("Gem", 3).
    /// The JSON is written to the cache without a flush.
    /// </summary>
    private void SaveScoreXPItemDatas()
    {
        var scoreXpItemDataRuntimeSaveList = new ScoreXPItemDataRuntimeSaveList();
        for(var i = 0; i < playerScoreXPData.ScoreXPItemDatasRuntime.Count; i++)
        {
            var scoreXpItemDataRuntime = playerScoreXPData.ScoreXPItemDatasRuntime[i];
            var scoreXpItemDataRuntimeSave = new ScoreXPItemDataRuntimeSave(scoreXpItemDataRuntime.scoreXPItemData.name, scoreXpItemDataRuntime.scoreXPItemAmount);
            scoreXpItemDataRuntimeSaveList.ScoreXPItemDataRuntimeSave.Add(scoreXpItemDataRuntimeSave);
        }
        var scoreXpItemDataRuntimeSaveListJson = JsonUtility.ToJson(scoreXpItemDataRuntimeSaveList);
        SaveKey(scoreXPItemDatasSaveString, scoreXpItemDataRuntimeSaveListJson, false);
    }
    
    private void LoadScoreXPItemDatas()
    {
        // Clears the live list first, so the result holds only what was saved. A missing key
        // leaves the list empty after the overwrite.
        playerScoreXPData.ScoreXPItemDatasRuntime.Clear();
        var scoreXpItemDataRuntimeSaveList = new ScoreXPItemDataRuntimeSaveList();
        JsonUtility.FromJsonOverwrite(LoadKey(scoreXPItemDatasSaveString, ""), scoreXpItemDataRuntimeSaveList);
        for(var i = 0; i < scoreXpItemDataRuntimeSaveList.ScoreXPItemDataRuntimeSave.Count; i++)
        {
            var scoreXpItemDataRuntimeSave = scoreXpItemDataRuntimeSaveList.ScoreXPItemDataRuntimeSave[i];
            // Each record's name is resolved through scoreXPItemDataList, and the result is paired
            // with the saved amount.
            var scoreXpItemDataRuntime = new ScoreXPItemDataRuntime(scoreXPItemDataList.GetScoreXPItemData(scoreXpItemDataRuntimeSave.scoreXPItemDataName), scoreXpItemDataRuntimeSave.scoreXPItemAmount);
            playerScoreXPData.ScoreXPItemDatasRuntime.Add(scoreXpItemDataRuntime);
        }
    }
    
    /// <summary>
    /// Flushes the cache only when storeCachedFile is true. AstreaFirstPhaseBattleWonSave calls it
    /// with the default of false.
    /// </summary>
    public void SaveAstreaFirstPhaseDefeatedStartBattleOnAstreaSecondPhase(bool storeCachedFile = false)
    {
        SaveKey(astreaFirstPhaseDefeatedStartBattleOnAstreaSecondPhaseSaveString, playerData.AstreaFirstPhaseDefeatedStartBattleOnAstreaSecondPhase, storeCachedFile);
    }

    public void SaveHiddenAnomalyLevelSecondBossPackageName(bool storeCachedFile = false)
    {
        SaveKey(HiddenAnomalyLevelSecondBossPackageNameSaveString, playerData.HiddenAnomalyLevelSecondBossPackageName);
    }
    
    public void SaveHiddenAnomalyLevelFirstBossDefeatedStartBattleOnSecondBoss(bool storeCachedFile = false)
    {
        SaveKey(hiddenAnomalyLevelFirstBossDefeatedStartBattleOnSecondBossSaveString, playerData.HiddenAnomalyLevelFirstBossDefeatedStartBattleOnSecondBoss);
    }

    /// <summary>
    /// Resets the star index to 0, the same default LoadPlayerRun uses when no saved value exists.
    /// </summary>
    public void ResetActiveStarIndexIntReference()
    {
        activeStarIndexIntReference.SetValue(0);
    }
    
    /// <summary>
    /// Saves only this counter, without touching the rest of the run, and does not flush.
    /// </summary>
    public void SaveSentinelShopRewardTimesVisitedSaveString()
    {
        SaveKey(sentinelShopRewardTimesVisitedSaveString, playerData.SentinelShopOrRewardTimesVisitedCounter);
    }
    #endregion
    
    #region DiceInventory

    [Header("Dice Inventory Save")]

    [SerializeField] private PlayerDiceInventoryData dicePool;
    [SerializeField] private AllPlayerDicesList allPlayerDicesList;
    [SerializeField] private BattleActionsList battleActionsList;
    
    private const string diceInventorySaveString = "DiceInventorySave";

    [Button]
    private void SaveDiceInventory()
    {
        // Writes the same snapshot that GetDiceInventorySave builds, as a JSON string and without
        // a flush.
        var diceJson = JsonUtility.ToJson(GetDiceInventorySave());
        SaveKey(diceInventorySaveString, diceJson);
    }

    /// <summary>
    /// Builds one DiceSave per inventory entry from its name, amount and forged faces. It is
    /// public, so other code can take the same snapshot without writing it.
    /// </summary>
    public DiceInventorySave GetDiceInventorySave() 
    {
        var diceInventorySave = new DiceInventorySave();
        
        for (var i = 0; i < dicePool.InventoryItems.Count; i++)
        {
            var dice = dicePool.InventoryItems[i];
            var diceSave = new DiceSave(dice.name, dice.amount, dice.dice.GetForgedFaces());
            diceInventorySave.DiceSaves.Add(diceSave);
        }

        return diceInventorySave;
    }

    [Button]
    private void LoadDiceInventory()
    {
        // Empties the pool first, so the loaded dice replace the current ones instead of adding to
        // them.
        dicePool.ClearAllDices();

        var diceInventorySave = new DiceInventorySave();
        // Reads the key with no default value.
        JsonUtility.FromJsonOverwrite(LoadKey<string>(diceInventorySaveString), diceInventorySave);

        for(var i = 0; i < diceInventorySave.DiceSaves.Count; i++)
        {
            var diceSave = diceInventorySave.DiceSaves[i];

            // Appends "die" to the saved name before the lookup, so a saved name of "Iron" is
            // looked up as "Irondie". Entries that don't resolve are skipped, along with their
            // amounts.
            var diceToAddToPool = allPlayerDicesList.GetDice(diceSave.DiceName + "die");
            if (diceToAddToPool != null)
            {
                // Swaps in a forged copy when the save lists forged faces. Otherwise the looked-up
                // dice is used as it is.
                diceToAddToPool = TryToCreateForgedDice(diceSave, diceToAddToPool, out _);
                
                dicePool.IncreaseDiceAmount(diceToAddToPool, diceSave.DiceAmount, false, true);
            }
                
        }
    }

    /// <summary>
    /// When the save lists no forged faces, this returns diceToAddToPool unchanged and sets
    /// isForged to false. Otherwise it copies the dice and rebuilds each listed face at its saved
    /// FaceIndex. The copy, not the looked-up dice, is what gets returned.
    /// </summary>
    public Dice TryToCreateForgedDice(DiceSave diceSave, Dice diceToAddToPool, out bool isForged)
    {
        isForged = false;
        
        if (diceSave.DiceFaceForged.Count > 0)
        {
            isForged = true;
            
            // All face changes below go to this copy, which takes the place of diceToAddToPool at
            // the end.
            var forgedDice  = diceToAddToPool.InstantiateScriptableObjectTryingToCopyDiceFacesModded();

            for (var j = 0; j < diceSave.DiceFaceForged.Count; j++)
            {
                var diceFaceSave = diceSave.DiceFaceForged[j];
                var diceFace = forgedDice.GetDiceFaces()[diceFaceSave.FaceIndex];
                
                // Battle actions are stored by name and resolved through battleActionsList.
                var battleAction = battleActionsList.GetBattleAction(diceFaceSave.BattleActionName);

                // Faces with a second action get the five-argument constructor, plus their New
                // second-action fields set to the saved values.
                if (diceFaceSave.EnableSecondAction)
                {
                    var secondBattleAction = battleActionsList.GetBattleAction(diceFaceSave.SecondBattleActionName);
                    
                    diceFace = new DiceFace(diceFaceSave.FaceName, diceFaceSave.ActionValue, battleAction, diceFaceSave.SecondActionValue, secondBattleAction);
                    diceFace.NewSecondBattleAction = secondBattleAction;
                    diceFace.NewSecondActionValue = diceFaceSave.SecondActionValue;
                }
                else
                {
                    diceFace = new DiceFace(diceFaceSave.FaceName, diceFaceSave.ActionValue, battleAction);
                }
                
                // Runs for both kinds of face, setting the New primary fields to the saved values
                // and turning KeepChanges on.
                diceFace.NewActionValue = diceFaceSave.ActionValue;
                diceFace.NewBattleAction = battleAction;
                diceFace.KeepChanges = true;
                        
                forgedDice.GetDiceFaces()[diceFaceSave.FaceIndex] = diceFace;
            }
                    
            diceToAddToPool = forgedDice;
        }

        return diceToAddToPool;
    }
    
    #endregion
    
    #region Companion

    /// <summary>
    /// Companions are stored as one JSON string holding each companion's data name, level,
    /// corruption and starting effects.
    /// </summary>
    [Header("Companion Save")]
    
    [SerializeField] private CurrentCompanions currentCompanions;
    
    [SerializeField] private CompanionsListsList companionsListsList;
    
    [SerializeField] private EffectsList effectsList;
    
    private const string companionSaveString = "CompanionsSave";
    
    [Button]
    private void SaveCompanion()
    {
        // Writes the snapshot from GetRuntimeCompanionSaveList, without a flush.
        var companionJson = JsonUtility.ToJson(GetRuntimeCompanionSaveList());
        SaveKey(companionSaveString, companionJson);
    }

    /// <summary>
    /// Turns each runtime companion into a record of its data asset's name, level and corruption.
    /// Each added starting effect becomes a nested record of the effect's name and amount.
    /// </summary>
    public RuntimeCompanionSaveList GetRuntimeCompanionSaveList()
    {
        RuntimeCompanionSaveList runtimeCompanionSaveList = new();
        
        for (var i = 0; i < currentCompanions.RuntimeCompanions.Count; i++)
        {
            var runtimeCompanionSave = new RuntimeCompanionSave();
            
            var runtimeCompanion = currentCompanions.RuntimeCompanions[i];
            runtimeCompanionSave.CompanionDataName = runtimeCompanion.CompanionData.name;
            runtimeCompanionSave.CompanionLevel = runtimeCompanion.CompanionLevel;
            runtimeCompanionSave.CurrentCorruption = runtimeCompanion.CurrentCorruption;
            
            for (var j = 0; j < runtimeCompanion.StartingEffectsAdded.Count; j++)
            {
                var startingEffectSave = new StartingEffectSave();
                
                startingEffectSave.EffectName = runtimeCompanion.StartingEffectsAdded[j].Effect.name;
                startingEffectSave.EffectAmount = runtimeCompanion.StartingEffectsAdded[j].EffectAmount;
                
                runtimeCompanionSave.StartingEffectSaves.Add(startingEffectSave);
            }
            
            runtimeCompanionSaveList.RuntimeCompanions.Add(runtimeCompanionSave);
        }

        return runtimeCompanionSaveList;
    }
    
    [Button]
    private void LoadCompanion()
    {
        // Clears the live companions first, so loading replaces them instead of adding to them.
        currentCompanions.RuntimeCompanions.Clear();
        
        var runtimeCompanionSaveList = new RuntimeCompanionSaveList();
        // Reads the key with no default value.
        JsonUtility.FromJsonOverwrite(LoadKey<string>(companionSaveString), runtimeCompanionSaveList);
        
        for (var i = 0; i < runtimeCompanionSaveList.RuntimeCompanions.Count; i++)
        {
            var runtimeCompanionSave = runtimeCompanionSaveList.RuntimeCompanions[i];

            // Companions whose saved name does not resolve are skipped, along with their effects.
            var companionData = companionsListsList.GetCompanionData(runtimeCompanionSave.CompanionDataName);

            if (companionData != null)
            {
                // The level goes in through the constructor, while corruption is set afterwards
                // from the saved value.
                var runtimeCompanion = new RuntimeCompanion(companionData, runtimeCompanionSave.CompanionLevel);
                runtimeCompanion.CurrentCorruption = runtimeCompanionSave.CurrentCorruption;

                for (var j = 0; j < runtimeCompanionSave.StartingEffectSaves.Count; j++)
                {
                    var startingEffectSave = runtimeCompanionSave.StartingEffectSaves[j];
                    // Effects are resolved by name through effectsList and re-added with their
                    // saved amounts.
                    var effect = effectsList.GetEffect(startingEffectSave.EffectName);
                    
                    runtimeCompanion.StartingEffectsAdded.Add(new StartingEffect(effect, startingEffectSave.EffectAmount));
                }
                
                // Restored companions are added through AddCompanion rather than straight to
                // RuntimeCompanions.
                currentCompanions.AddCompanion(runtimeCompanion);
            }
        }

        // Runs once, after every companion is restored, so the reward level is worked out from the
        // full set.
        currentCompanions.GetCompanionRewardLevelAndUpdateCompanionLevelRewardIntReference();
    }
    
    #endregion

    #region Omen
    
    [Header("Omen Save")]
    
    [SerializeField] private PlayerCurrentOmens playerCurrentOmens;
    
    [SerializeField] private OmensListsList omensListsList;
    
    private const string omenSaveString = "OmensSave";
    
    [Button]
    private void SaveOmen()
    {
        // Each omen is stored as its data asset's name plus the counter from OmenData.Counter.
        var omensSaves = new RuntimeOmenDataSaves();
        for (var i = 0; i < playerCurrentOmens.RuntimeOmens.Count; i++)
        {
            var currentCompanion = playerCurrentOmens.RuntimeOmens[i];
            var omenSave = new RuntimeOmenDataSave(currentCompanion.OmenData.name, currentCompanion.OmenData.Counter);
            omensSaves.RuntimeOmenDataSaveList.Add(omenSave);
        }

        var runtimeOmensJson = JsonUtility.ToJson(omensSaves);
        SaveKey(omenSaveString, runtimeOmensJson);
    }

    [Button]
    private void LoadOmen()
    {
        // Clears the live omens first, so loading replaces them.
        playerCurrentOmens.RuntimeOmens.Clear();
        
        var omenSaves = new RuntimeOmenDataSaves();
        // Reads the key with no default value.
        JsonUtility.FromJsonOverwrite(LoadKey<string>(omenSaveString), omenSaves);
        
        for(var i = 0; i < omenSaves.RuntimeOmenDataSaveList.Count; i++)
        {
            var omenSave = omenSaves.RuntimeOmenDataSaveList[i];
            var omenData = omensListsList.GetOmenData(omenSave.OmenDataName);
            
            // Omens whose saved name does not resolve are skipped.
            if (omenData != null)
            {
                // Each omen is rebuilt from the resolved data and the saved counter, then added
                // straight to RuntimeOmens.
                var omenSaveData = new RuntimeOmenData(omenData, omenSave.OmenCounter);
                playerCurrentOmens.RuntimeOmens.Add(omenSaveData);
            }
        }
    }

    #endregion
   
    #region Tutorial

    [Header("Tutorial Save")]
    
    private const string playedTutorial = "PlayedTutorial";
    private const string sentinelTutorialWarningPlayed = "SentinelTutorialWarningActivated";
    private const string sentinelShopTutorialShowed = "SentinelShopTutorialShowed";
    private const string passedTroughSentinelShopFirstTime = "PassedTroughSentinelShopFirstTime";
    private const string chapterMuteTutorialShowed = "ChapterMuteTutorialShowed";
    /// <summary>
    /// Flushes right away. The Sentinel shop, first-pass and chapter mute setters below do the
    /// same.
    /// </summary>
    public void SavePlayedTutorial(bool value)
    {
        SaveKey(playedTutorial, value, true);
    }
    
    public bool PlayerAlreadyPlayedTutorial() => LoadKey(playedTutorial, false);
    
    [Button]
    public void SetPlayedTutorial()
    {
        // Sets the played-tutorial flag to true, flushing it right away.
        SavePlayedTutorial(true); 
    }
    
    [Button]
    public void DeletePlayedTutorial()
    {
        // Deletes the key from both the cache and the default location, but does not flush.
        DeleteKey(playedTutorial); 
    }

    public void SaveSentinelTutorialWarningPlayed(bool value)
    {
        // Unlike the other tutorial setters, this one writes to the cache without a flush.
        SaveKey(sentinelTutorialWarningPlayed, value);
    }
    
    /// <summary>
    /// Also read by LoadPlayerRun into playerData.DisableSentinelDiceTutorialRunWarning. It returns
    /// false when the key was never saved.
    /// </summary>
    public bool IsSentinelTutorialWarningPlayed() => LoadKey(sentinelTutorialWarningPlayed, false);

    public void SaveSentinelShopTutorialShowed(bool value)
    {
        SaveKey(sentinelShopTutorialShowed, value, true);
    }
    
    public bool IsSentinelShopTutorialShowed() => LoadKey(sentinelShopTutorialShowed, false);
    
    public void SavePassedTroughSentinelShopFirstTime(bool value)
    {
        SaveKey(passedTroughSentinelShopFirstTime, value, true);
    }
    
    public bool IsPassedTroughSentinelShopFirstTime() => LoadKey(passedTroughSentinelShopFirstTime, false);
    
    public void SaveChapterMuteTutorialShowed(bool value)
    {
        SaveKey(chapterMuteTutorialShowed, value, true);
    }
    
    public bool IsChapterMuteTutorialShowed() => LoadKey(chapterMuteTutorialShowed, false);

    #endregion
    
    #region PlayerProgression
   
    [Header("Player Progression Save")]

    [SerializeField] private PlayerProgressionData playerProgressionData;

    [SerializeField] private GameController gameController;
    
    /// <summary>
    /// The per-character keys below are prefixed with the character's name by
    /// GetCharacterSaveString, so each character gets its own copy.
    /// </summary>
    private const string xpSaveString = "XPSave";
    private const string astreaHeartReachedSaveString = "AstreaHeartReachedSave";
    
    /// <summary>
    /// For the level keys, -1 is the default when absent and means no level is recorded.
    /// </summary>
    private const string currentAnomalyLevelSaveString = "CurrentAnomalyLevelSave";
    private const string unlockedAnomalyLevelSaveString = "UnlockedAnomalyLevelSave";
    private const string currentAstreaLevelSaveString = "CurrentAstreaLevelSave";
    private const string unlockedAstreaLevelSaveString = "UnlockedAstreaLevelSave";
    
    private const string anomalyLevelsDefeatedSaveString = "AnomalyLevelsDefeated";
    private const string astreaLevelsDefeatedSaveString = "AstreaLevelsDefeated";
    
    private const string maxNonHiddenAnomalyLevelDefeatedSaveString = "MaxNonHiddenAnomalyLevelDefeated";
    private const string maxNonHiddenAstreaLevelDefeatedSaveString = "MaxNonHiddenAstreaLevelDefeated";
    private const string maxNonHiddenAnomalyAndAstreaDefeatedAtTheSameTimeSaveString = "MaxNonHiddenAnomalyAndAstreaDefeatedAtTheSameTime";
    private const string anomalyLevelHiddenDefeatedSaveString = "AnomalyLevelHiddenDefeated";
    private const string astreaLevelHiddenDefeatedSaveString = "AstreaLevelHiddenDefeated";
    private const string firstChestPicksCounterSaveString = "firstChestPicksCounterSave";
    
    private const string defeatedAstreaAtLeastOnceSaveString = "DefeatedAstreaAtLeastOnceSave";
    /// <summary>
    /// This key is followed by a percentage to form one key per milestone.
    /// </summary>
    private const string percentProgressionEventSentSaveString = "PercentProgressionEventSent";

    /// <summary>
    /// Shared across characters rather than prefixed with a character's name. Absent keys load as
    /// true.
    /// </summary>
    private const string firstTimePlayingWithMoonieDemoSaveString = "FirstTimePlayingWithMoonieSaveString";
    private const string firstTimePlayingWithCellariusDemoSaveString = "FirstTimePlayingWithCellariusDemoSaveString";

    /// <summary>
    /// Gains a "DEMO" suffix in demo builds, so demo and full unlocks are kept apart. For example,
    /// in a demo the character asset "Orion" gets the key "OrionUnlockedCharacterSaveDEMO".
    /// </summary>
    private string unlockedCharactersSaveString => "UnlockedCharacterSave" + (gameController.IsDemo ? "DEMO" : "");

    /// <summary>
    /// Loads every character whose CharacterEnum tests false, then evens out their unlocked levels.
    /// Because that step saves, loading progression can flush the cache.
    /// </summary>
    public void LoadPlayerProgression()
    {
        var allCharacters = playerProgressionData.CharactersList.charactersList;
        for (var i = 0; i < allCharacters.Length; i++)
        {
            if (!allCharacters[i].CharacterEnum) LoadCharacterProgression(allCharacters[i]);
        }
        
        ShareAnomalyAndAstreaLevelBetweenAllCharacters();
    }

    /// <summary>
    /// The first pass finds the highest unlocked anomaly and Astrea level among non-enum
    /// characters, starting from -1. The second pass raises each character that already has a level
    /// other than -1 to that maximum and saves it with a flush. For example, levels of -1, 2 and 5
    /// become -1, 5 and 5.
    /// </summary>
    public void ShareAnomalyAndAstreaLevelBetweenAllCharacters()
    {
        var allCharacters = playerProgressionData.CharactersList.charactersList;
        var max_unlockedAnomalyLevel = -1;
        var max_unlockedAstreaLevel = -1;
        for (var i = 0; i < allCharacters.Length; i++)
        {
            if (!allCharacters[i].CharacterEnum)
            {
                var characterProgression = allCharacters[i].CharacterProgression;
                if (characterProgression.UnlockedAnomalyLevel > max_unlockedAnomalyLevel) 
                    max_unlockedAnomalyLevel = characterProgression.UnlockedAnomalyLevel;
                if (characterProgression.UnlockedAstreaLevel > max_unlockedAstreaLevel) 
                    max_unlockedAstreaLevel = characterProgression.UnlockedAstreaLevel;
            }
        }

        for (var i = 0; i < allCharacters.Length; i++)
        {
            if (!allCharacters[i].CharacterEnum)
            {
                var characterProgression = allCharacters[i].CharacterProgression;
                if (characterProgression.UnlockedAnomalyLevel != -1)
                {
                    characterProgression.UnlockedAnomalyLevel = max_unlockedAnomalyLevel;
                    SaveCharacterUnlockedAnomalyLevel(allCharacters[i]);
                }
            
                if (characterProgression.UnlockedAstreaLevel != -1)
                {
                    characterProgression.UnlockedAstreaLevel = max_unlockedAstreaLevel;
                    SaveCharacterUnlockedAstreaLevel(allCharacters[i]);
                }
            }
        }
    }

    /// <summary>
    /// Reads every per-character progression key, using false, -1, 0 or empty lists when a key is
    /// absent.
    /// </summary>
    private void LoadCharacterProgression(Character character)
    {
        var characterProgression = character.CharacterProgression;
        LoadCharacterUnlocked(character);
        LoadCharacterXP(character);
        characterProgression.AstreaHeartReached = LoadKey(GetCharacterSaveString(character, astreaHeartReachedSaveString), false);
        
        characterProgression.CurrentAnomalyLevel = LoadKey(GetCharacterSaveString(character, currentAnomalyLevelSaveString), -1);
        characterProgression.UnlockedAnomalyLevel = LoadKey(GetCharacterSaveString(character, unlockedAnomalyLevelSaveString), -1);
        characterProgression.CurrentAstreaLevel = LoadKey(GetCharacterSaveString(character, currentAstreaLevelSaveString), -1);
        characterProgression.UnlockedAstreaLevel = LoadKey(GetCharacterSaveString(character, unlockedAstreaLevelSaveString), -1);
        
        characterProgression.AnomalyLevelsDefeated = LoadKey(GetCharacterSaveString(character, anomalyLevelsDefeatedSaveString), new List<int>());
        characterProgression.AstreaLevelsDefeated = LoadKey(GetCharacterSaveString(character, astreaLevelsDefeatedSaveString), new List<int>());
        // A defeat recorded at anomaly level 0 also marks Astrea level 0 as defeated. The
        // corrected list is saved and flushed straight away.
        // SaveCurrentCharacterAnomalyAndAstreaLevelDefeated applies the same rule.
        if (characterProgression.AnomalyLevelsDefeated.Contains(0) && !characterProgression.AstreaLevelsDefeated.Contains(0))
        {
            characterProgression.AstreaLevelsDefeated.Add(0);
            SaveKey(GetCharacterSaveString(character, astreaLevelsDefeatedSaveString), characterProgression.AstreaLevelsDefeated);
            StoreCachedFile();
        }
        
        characterProgression.MaxNonHiddenAnomalyLevelDefeated = LoadKey(GetCharacterSaveString(character, maxNonHiddenAnomalyLevelDefeatedSaveString), false);
        characterProgression.MaxNonHiddenAstreaLevelDefeated = LoadKey(GetCharacterSaveString(character, maxNonHiddenAstreaLevelDefeatedSaveString), false);
        characterProgression.MaxNonHiddenAnomalyAndAstreaDefeatedAtTheSameTime = LoadKey(GetCharacterSaveString(character, maxNonHiddenAnomalyAndAstreaDefeatedAtTheSameTimeSaveString), false);
        characterProgression.AnomalyLevelHiddenDefeated = LoadKey(GetCharacterSaveString(character, anomalyLevelHiddenDefeatedSaveString), false);
        characterProgression.AstreaLevelHiddenDefeated = LoadKey(GetCharacterSaveString(character, astreaLevelHiddenDefeatedSaveString), false);
        
        characterProgression.FirstChestPicksCounter = LoadKey(GetCharacterSaveString(character, firstChestPicksCounterSaveString), 0);
    }
    
    /// <summary>
    /// Prefixes the key with the character asset's name, so "Orion" and "XPSave" give
    /// "OrionXPSave".
    /// </summary>
    private string GetCharacterSaveString(Character character, string saveString)
    {
        return character.name + saveString;
    }
        
    /// <summary>
    /// Removes every per-character progression key for non-enum characters but does not flush. The
    /// unlocked key removed is the one for the current demo or full mode only.
    /// </summary>
    [Button]
    public void DeletePlayerProgression()
    {
        var allCharacters = playerProgressionData.CharactersList.charactersList;
        for (var i = 0; i < allCharacters.Length; i++)
        {
            if (!allCharacters[i].CharacterEnum)
            {
                DeleteKey(GetCharacterSaveString(allCharacters[i], unlockedCharactersSaveString));
                DeleteKey(GetCharacterSaveString(allCharacters[i], xpSaveString));
                DeleteKey(GetCharacterSaveString(allCharacters[i], astreaHeartReachedSaveString));
                
                DeleteKey(GetCharacterSaveString(allCharacters[i], currentAnomalyLevelSaveString));
                DeleteKey(GetCharacterSaveString(allCharacters[i], unlockedAnomalyLevelSaveString));
                DeleteKey(GetCharacterSaveString(allCharacters[i], currentAstreaLevelSaveString));
                DeleteKey(GetCharacterSaveString(allCharacters[i], unlockedAstreaLevelSaveString));
                
                DeleteKey(GetCharacterSaveString(allCharacters[i], anomalyLevelsDefeatedSaveString));
                DeleteKey(GetCharacterSaveString(allCharacters[i], astreaLevelsDefeatedSaveString));
                
                DeleteKey(GetCharacterSaveString(allCharacters[i], maxNonHiddenAnomalyLevelDefeatedSaveString));
                DeleteKey(GetCharacterSaveString(allCharacters[i], maxNonHiddenAstreaLevelDefeatedSaveString));
                DeleteKey(GetCharacterSaveString(allCharacters[i], maxNonHiddenAnomalyAndAstreaDefeatedAtTheSameTimeSaveString));
                DeleteKey(GetCharacterSaveString(allCharacters[i], anomalyLevelHiddenDefeatedSaveString));
                DeleteKey(GetCharacterSaveString(allCharacters[i], astreaLevelHiddenDefeatedSaveString));
                DeleteKey(GetCharacterSaveString(allCharacters[i], firstChestPicksCounterSaveString));
            }
        }
    }

    /// <summary>
    /// Reads the mode-dependent unlocked key, so a demo unlock is not seen in a full build or the
    /// other way round.
    /// </summary>
    public bool HasCharacterUnlockedKey(Character character) => HasKey(GetCharacterSaveString(character, unlockedCharactersSaveString));

    public void SaveCharacterUnlocked(Character character)
    {
        // Flushes right away, so an unlock reaches disk as soon as it is saved.
        SaveKey(GetCharacterSaveString(character, unlockedCharactersSaveString), character.CharacterProgression.CharacterUnlocked, true);
    }

    public void LoadCharacterUnlocked(Character character)
    {
        character.CharacterProgression.CharacterUnlocked = LoadKey(GetCharacterSaveString(character, unlockedCharactersSaveString), false);
    }

    /// <summary>
    /// Saves the XP of the current character without a flush.
    /// </summary>
    public void SaveCurrentCharacterXP()
    {
        SaveCharacterXP(playerData.CurrentCharacter, false);
    }
    
    public void SaveCharacterXP(Character character, bool saveAndStoreCache)
    {
        SaveKey(GetCharacterSaveString(character, xpSaveString), character.CharacterProgression.CharacterXP, saveAndStoreCache);
    }

    public void LoadCharacterXP(Character character)
    {
        character.CharacterProgression.CharacterXP = LoadKey(GetCharacterSaveString(character, xpSaveString), 0);
    }

    public void SaveCharacterAstreaHeartReached(Character character)
    {
        SaveKey(GetCharacterSaveString(character, astreaHeartReachedSaveString), character.CharacterProgression.AstreaHeartReached, true);
    }

    public void SaveUnlockedAnomalyLevelCurrentCharacter()
    {
        SaveCharacterUnlockedAnomalyLevel(playerData.CurrentCharacter);
    }
    
    public void SaveUnlockedAstreaLevelCurrentCharacter()
    {
        SaveCharacterUnlockedAstreaLevel(playerData.CurrentCharacter);
    }
    
    public void SaveCurrentAnomalyLevelCurrentCharacter()
    {
        SaveCharacterCurrentAnomalyLevel(playerData.CurrentCharacter);
    }
    
    public void SaveCurrentAstreaLevelCurrentCharacter()
    {
        SaveCharacterCurrentAstreaLevel(playerData.CurrentCharacter);
    }

    /// <summary>
    /// This and the three current and unlocked level savers below each flush on every call.
    /// </summary>
    public void SaveCharacterUnlockedAnomalyLevel(Character character)
    {
        SaveKey(GetCharacterSaveString(character, unlockedAnomalyLevelSaveString), character.CharacterProgression.UnlockedAnomalyLevel, true);
    }

    public void SaveCharacterUnlockedAstreaLevel(Character character)
    {
        SaveKey(GetCharacterSaveString(character, unlockedAstreaLevelSaveString), character.CharacterProgression.UnlockedAstreaLevel, true);
    }
    
    public void SaveCharacterCurrentAnomalyLevel(Character character)
    {
        SaveKey(GetCharacterSaveString(character, currentAnomalyLevelSaveString), character.CharacterProgression.CurrentAnomalyLevel, true);
    }

    public void SaveCharacterCurrentAstreaLevel(Character character)
    {
        SaveKey(GetCharacterSaveString(character, currentAstreaLevelSaveString), character.CharacterProgression.CurrentAstreaLevel, true);
    }
    
    /// <summary>
    /// Writes both Astrea levels for every non-enum character to the cache without a flush. It
    /// differs from the per-character savers, which flush on every call.
    /// </summary>
    public void SaveCurrentAndUnlockedAstreaLevelAllCharacters()
    {
        var characterList = playerProgressionData.CharactersList.charactersList;
        foreach (var character in characterList)
        {
            if (!character.CharacterEnum)
            {
                SaveKey(GetCharacterSaveString(character, currentAstreaLevelSaveString), character.CharacterProgression.CurrentAstreaLevel);
                SaveKey(GetCharacterSaveString(character, unlockedAstreaLevelSaveString), character.CharacterProgression.UnlockedAstreaLevel);
            }
        }
    }
    
    /// <summary>
    /// Same pattern as the Astrea-only version, covering both unlocked levels, again without a
    /// flush.
    /// </summary>
    public void SaveUnlockedAnomalyLevelAndAstreaLevelAllCharacters()
    {
        var characterList = playerProgressionData.CharactersList.charactersList;
        foreach (var character in characterList)
        {
            if (!character.CharacterEnum)
            {
                SaveKey(GetCharacterSaveString(character, unlockedAstreaLevelSaveString), character.CharacterProgression.UnlockedAstreaLevel);
                SaveKey(GetCharacterSaveString(character, unlockedAnomalyLevelSaveString), character.CharacterProgression.UnlockedAnomalyLevel);
            }
        }
    }
    
    /// <summary>
    /// Restores only the current character's current levels. Unlocked levels and defeat lists are
    /// handled by LoadCharacterProgression.
    /// </summary>
    private void LoadAnomalyAndAstreaLevel()
    {
        playerData.CurrentCharacterProgression.CurrentAnomalyLevel = LoadKey(GetCharacterSaveString(playerData.CurrentCharacter, currentAnomalyLevelSaveString), -1);
        playerData.CurrentCharacterProgression.CurrentAstreaLevel = LoadKey(GetCharacterSaveString(playerData.CurrentCharacter, currentAstreaLevelSaveString), -1);
    }

    public void SaveCurrentCharacterAnomalyAndAstreaLevelDefeated(bool onlyAnomaly)
    {
        Debug.Log(playerData.CurrentCharacterCurrentAnomalyLevel);
        // Adds the current anomaly level to the defeated list once, only when it is above -1. For
        // example, with anomaly level 0, Astrea level 3, onlyAnomaly false and both lists empty,
        // the result is anomaly [0] and Astrea [0, 3]. With onlyAnomaly true, Astrea ends as [0].
        // Nothing here is flushed.
        if(playerData.CurrentCharacterCurrentAnomalyLevel > -1 && !playerData.CurrentCharacterProgression.AnomalyLevelsDefeated.Contains(playerData.CurrentCharacterCurrentAnomalyLevel))
        {
            playerData.CurrentCharacterProgression.AnomalyLevelsDefeated.Add(playerData.CurrentCharacterCurrentAnomalyLevel);
            SaveKey(GetCharacterSaveString(playerData.CurrentCharacter, anomalyLevelsDefeatedSaveString), playerData.CurrentCharacterProgression.AnomalyLevelsDefeated);
        }

        // Applies the same anomaly-0 to Astrea-0 rule as LoadCharacterProgression.
        if (playerData.CurrentCharacterProgression.AnomalyLevelsDefeated.Contains(0) && !playerData.CurrentCharacterProgression.AstreaLevelsDefeated.Contains(0))
        {
            playerData.CurrentCharacterProgression.AstreaLevelsDefeated.Add(0);
            SaveKey(GetCharacterSaveString(playerData.CurrentCharacter, astreaLevelsDefeatedSaveString), playerData.CurrentCharacterProgression.AstreaLevelsDefeated);
        }
            
        if (!onlyAnomaly && playerData.CurrentCharacterCurrentAstreaLevel > -1 && !playerData.CurrentCharacterProgression.AstreaLevelsDefeated.Contains(playerData.CurrentCharacterCurrentAstreaLevel))
        {
            playerData.CurrentCharacterProgression.AstreaLevelsDefeated.Add(playerData.CurrentCharacterCurrentAstreaLevel);
            SaveKey(GetCharacterSaveString(playerData.CurrentCharacter, astreaLevelsDefeatedSaveString), playerData.CurrentCharacterProgression.AstreaLevelsDefeated);
        }
    }

    /// <summary>
    /// The five difficulty flags each have a current-character wrapper and a private per-character
    /// saver, none of which flush.
    /// </summary>
    public void SaveCurrentCharacterMaxNonHiddenAnomalyLevelDefeated()
    {
        SaveCharacterMaxNonHiddenAnomalyLevelDefeated(playerData.CurrentCharacter);
    }
    
    private void SaveCharacterMaxNonHiddenAnomalyLevelDefeated(Character character)
    {
        SaveKey(GetCharacterSaveString(character, maxNonHiddenAnomalyLevelDefeatedSaveString), character.CharacterProgression.MaxNonHiddenAnomalyLevelDefeated);
    }
    
    public void SaveCurrentCharacterMaxNonHiddenAstreaLevelDefeated()
    {
        SaveCharacterMaxNonHiddenAstreaLevelDefeated(playerData.CurrentCharacter);
    }
    
    private void SaveCharacterMaxNonHiddenAstreaLevelDefeated(Character character)
    {
        SaveKey(GetCharacterSaveString(character, maxNonHiddenAstreaLevelDefeatedSaveString), character.CharacterProgression.MaxNonHiddenAstreaLevelDefeated);
    }
    
    public void SaveCurrentCharacterMaxNonHiddenAnomalyAndAstreaDefeatedAtTheSameTimeSaveString()
    {
        SaveCharacterMaxNonHiddenAnomalyAndAstreaDefeatedAtTheSameTimeSaveString(playerData.CurrentCharacter);
    }
    
    private void SaveCharacterMaxNonHiddenAnomalyAndAstreaDefeatedAtTheSameTimeSaveString(Character character)
    {
        SaveKey(GetCharacterSaveString(character, maxNonHiddenAnomalyAndAstreaDefeatedAtTheSameTimeSaveString), character.CharacterProgression.MaxNonHiddenAnomalyAndAstreaDefeatedAtTheSameTime);
    }
    
    public void SaveCurrentCharacterAnomalyLevelHiddenDefeated()
    {
        SaveCharacterAnomalyLevelHiddenDefeated(playerData.CurrentCharacter);
    }
    
    private void SaveCharacterAnomalyLevelHiddenDefeated(Character character)
    {
        SaveKey(GetCharacterSaveString(character, anomalyLevelHiddenDefeatedSaveString), character.CharacterProgression.AnomalyLevelHiddenDefeated);
    }
    
    public void SaveCurrentCharacterAstreaLevelHiddenDefeated()
    {
        SaveCharacterAstreaLevelHiddenDefeated(playerData.CurrentCharacter);
    }
    
    private void SaveCharacterAstreaLevelHiddenDefeated(Character character)
    {
        SaveKey(GetCharacterSaveString(character, astreaLevelHiddenDefeatedSaveString), character.CharacterProgression.AstreaLevelHiddenDefeated);
    }
    
    /// <summary>
    /// Writes all five difficulty flags for one character into the cache, without a flush.
    /// </summary>
    public void SaveCharacterDifficultyBools(Character character)
    {
        SaveCharacterMaxNonHiddenAnomalyLevelDefeated(character);
        SaveCharacterMaxNonHiddenAstreaLevelDefeated(character);
        SaveCharacterMaxNonHiddenAnomalyAndAstreaDefeatedAtTheSameTimeSaveString(character);
        SaveCharacterAnomalyLevelHiddenDefeated(character);
        SaveCharacterAstreaLevelHiddenDefeated(character);
    }
    
    /// <summary>
    /// Unlike SaveCharacterFirstChestPicksCounter, this version does not flush.
    /// </summary>
    public void SaveCurrentCharacterFirstChestPicksCounter()
    {
        SaveKey(GetCharacterSaveString(playerData.CurrentCharacter, firstChestPicksCounterSaveString), playerData.CurrentCharacter.CharacterProgression.FirstChestPicksCounter);
    }
    
    public void SaveCharacterFirstChestPicksCounter(Character character)
    {
        SaveKey(GetCharacterSaveString(character, firstChestPicksCounterSaveString), character.CharacterProgression.FirstChestPicksCounter, true);
    }

    public bool LoadIsDefeatedAstreaAtLeastOnce() => LoadKey(defeatedAstreaAtLeastOnceSaveString, false);

    public void SaveIsDefeatedAstreaAtLeastOnce(bool value)
    {
        SaveKey(defeatedAstreaAtLeastOnceSaveString, value, true);
    }
    
    /// <summary>
    /// One key per percentage, so 50 reads "PercentProgressionEventSent50". It returns false when
    /// that key is absent.
    /// </summary>
    public bool LoadIsPercentProgressionEventSent(int percentage) => LoadKey(percentProgressionEventSentSaveString + percentage.ToString(), false);

    public void SavePercentProgressionEventSent(bool value, int percentage)
    {
        SaveKey(percentProgressionEventSentSaveString + percentage.ToString(), value, true);
    }
    
    /// <summary>
    /// Both flags default to true when never saved.
    /// </summary>
    public void LoadFirstTimePlayingWithMoonieAndCellarius()
    {
        playerProgressionData.FirstTimePlayingWithMoonieDemo = LoadKey(firstTimePlayingWithMoonieDemoSaveString, true);
        playerProgressionData.FirstTimePlayingWithCellariusDemo = LoadKey(firstTimePlayingWithCellariusDemoSaveString, true);
    }

    public void SaveFirstTimePlayingWithMoonieDemo()
    {
        SaveKey(firstTimePlayingWithMoonieDemoSaveString, playerProgressionData.FirstTimePlayingWithMoonieDemo, true);
    }

    public void SaveFirstTimePlayingWithCellariusDemo()
    {
        SaveKey(firstTimePlayingWithCellariusDemoSaveString, playerProgressionData.FirstTimePlayingWithCellariusDemo, true);
    }

    #endregion
    
    #region RewardsSave

    [SerializeField] private DicesRewardsListsList dicesRewardsListsList;
    
    private const string discoveredDiceSaveString = "DiscoveredDiceSave";
    
    private const string discoveredBlessingsSaveString = "DiscoveredBlessingsSave";
    
    private const string discoveredSentinelsSaveString = "DiscoveredSentinelsSave";
    
    public void LoadDiscoveredDice()
    {
        // Loads the discovered list, or a new empty list when none is saved. When the check on
        // allPlayerDicesList returns true, the list is written back and flushed.
        dicesRewardsListsList.DiscoveredDice = LoadKey(discoveredDiceSaveString, new List<string>());
        if (allPlayerDicesList.CheckDiscoveredDiceWithDiceNameTransformed(dicesRewardsListsList.DiscoveredDice))
        {
            SaveDiscoveredDice(true);
        }
    }

    [Button]
    private void SaveDiscoveredDiceEditor()
    {
        SaveDiscoveredDice(true);
    }
    
    public void SaveDiscoveredDice(bool saveAndStoreCache)
    {
        SaveKey(discoveredDiceSaveString, dicesRewardsListsList.DiscoveredDice, saveAndStoreCache);
    }
    
    /// <summary>
    /// Reloads first, so the removal applies to the stored list rather than a stale copy in memory.
    /// List.Remove drops only the first match. An absent key leaves the list unchanged, but it is
    /// still saved and flushed.
    /// </summary>
    public void DeleteDiceDiscovered(string key)
    {
        LoadDiscoveredDice();
        dicesRewardsListsList.DiscoveredDice.Remove(key);
        SaveDiscoveredDice(true);
    }
    
    public void LoadDiscoveredBlessings()
    {
        // Replaces the in-memory list with the saved one, or with a new empty list when none is
        // saved.
        omensListsList.DiscoveredBlessings = LoadKey(discoveredBlessingsSaveString, new List<string>());
    }

    
    public void SaveDiscoveredBlessings(bool saveAndStoreCache = true)
    {
        SaveKey(discoveredBlessingsSaveString, omensListsList.DiscoveredBlessings, saveAndStoreCache);
    }
    
    /// <summary>
    /// Same reload, remove and flushed save sequence as DeleteDiceDiscovered.
    /// </summary>
    public void DeleteBlessingsDiscovered(string key)
    {
        LoadDiscoveredBlessings();
        omensListsList.DiscoveredBlessings.Remove(key);
        SaveDiscoveredBlessings(true);
    }
    
    public void LoadDiscoveredSentinels()
    {
        companionsListsList.DiscoveredSentinels = LoadKey(discoveredSentinelsSaveString, new List<string>());
    }
    
    public void SaveDiscoveredSentinels(bool saveAndStoreCache)
    {
        SaveKey(discoveredSentinelsSaveString, companionsListsList.DiscoveredSentinels, saveAndStoreCache);
    }
    
    /// <summary>
    /// Same reload, remove and flushed save sequence, applied to the discovered Sentinels.
    /// </summary>
    public void DeleteSentinelDiscovered(string key)
    {
        LoadDiscoveredSentinels();
        companionsListsList.DiscoveredSentinels.Remove(key);
        SaveDiscoveredSentinels(true);
    }

    #endregion

     #region Statistics
     
    /// <summary>
    /// When debug is true, this recreates the cache from the file before writing and flushes it.
    /// With debug false, the write stays in the current cache. The ref string is only read here,
    /// never assigned.
    /// </summary>
    public void SaveStatistics(string key, ref string jsonStatistics, bool debug)
    {
        if (debug)
            CreateCache();

        SaveKey(key, jsonStatistics, debug);

        if(debug)
            StoreCachedFile();
    }

    public bool HasStatistics(string key) => HasKey(key);

    /// <summary>
    /// When debug is true, the cache is recreated from the file before reading. The result goes
    /// into the ref parameter and is "" when the key is absent.
    /// </summary>
    public void LoadStatistics(string key, ref string statistics, bool debug)
    {
        if(debug)
            CreateCache();

        statistics = LoadKey<string>(key, "");
    }

    public void DeleteStatistics(string key)
    {
        DeleteKey(key);
    }

    #endregion

    #region Achievements
    
    [Header("Achievements")]
    
    private const string unlockedAchievementsSaveString = "UnlockedAchievementsSave";
    
    [SerializeField] private AchievementsList achievementsList;

    /// <summary>
    /// Appends the id without checking whether it is already present, so calling this twice with
    /// one id stores it twice. The flag controls both the feedback events and the flush.
    /// </summary>
    public void SaveAchievementUnlocked(string id, bool saveAndStoreCache)
    {
        if (saveAndStoreCache) OnStartSave.Raise();

        achievementsList.UnlockedAchievements.Add(id);
        SaveUnlockedAchievements(saveAndStoreCache);
        
        if (saveAndStoreCache) OnStopSave.Raise();
    }

    public void LoadUnlockedAchievements()
    {
        // Replaces the in-memory list with the saved one, or with a new empty list when none is
        // saved.
        achievementsList.UnlockedAchievements = LoadKey(unlockedAchievementsSaveString, new List<string>());
    }
    
    public void SaveUnlockedAchievements(bool saveAndStoreCache)
    {
        SaveKey(unlockedAchievementsSaveString, achievementsList.UnlockedAchievements, saveAndStoreCache);
    }
    
    /// <summary>
    /// Same reload, remove and flushed save sequence as DeleteDiceDiscovered.
    /// </summary>
    public void DeleteAchievementUnlocked(string key)
    {
        LoadUnlockedAchievements();
        achievementsList.UnlockedAchievements.Remove(key);
        SaveUnlockedAchievements(true);
    }
    
    #endregion
    
    #region Run Stats

    [Header("Run Stats")] 
    
    [SerializeField] private RunStatsData runStatsData;
    
    private const string runStatsSaveString = "RunStatsSave";

    public void SaveRunStats()
    {
        // Serializes the whole runStatsData object to JSON and writes it without a flush.
        var runStatsJson = JsonUtility.ToJson(runStatsData);
        SaveKey(runStatsSaveString, runStatsJson);
    }
    
    public void LoadRunStats()
    {
        // When the key is missing, the stats list is cleared instead, so old in-memory data does
        // not survive into a fresh save.
        if (HasRunStats())
        {
            JsonUtility.FromJsonOverwrite(LoadKey(runStatsSaveString, ""), runStatsData);
        }
        else runStatsData.datas.Clear();
    }
    
    public bool HasRunStats() => HasKey(runStatsSaveString);
    
    [Button]
    public void DeleteRunStats()
    {
        DeleteKey(runStatsSaveString);
    }
    
    #endregion

    #region Run Modifiers

    private const string runModifiersSaveString = "RunModifiers";
    
    public void SaveRunModifiers(List<string> runModifiers)
    {
        // Writes the list into the cache without a flush.
        SaveKey(runModifiersSaveString, runModifiers);
    }

    public void LoadRunModifiers()
    {
    }
    
    public void DeleteRunModifiers()
    {
        DeleteKey(runModifiersSaveString);
    }

    #endregion
    
    #region Settings

    /// <summary>
    /// Only flushes the cache. Settings saved through SaveKey are already sitting in it, while the
    /// PlayerPrefs-backed settings are not handled here.
    /// </summary>
    public void SaveSettings(bool savingFeedback)
    {
        if (savingFeedback) OnStartSave.Raise();

        StoreCachedFile();
        
        if (savingFeedback) OnStopSave.Raise();
    }

    /// <summary>
    /// Treats the absence of the PlayerPrefs quality key as a first launch.
    /// </summary>
    public bool FirstTimePlaying() => !HasQualitySaveKey();
    
    /// <summary>
    /// Exposes the audio key names so callers can pass them to LoadVolume, SaveVolume, LoadMute and
    /// SaveMute.
    /// </summary>
    public string MasterVolumeSaveString => masterVolumeSaveString;
    public string MasterMuteSaveString => masterMuteSaveString;
    public string BgmVolumeSaveString => bgmVolumeSaveString;
    public string BgmMuteSaveString => bgmMuteSaveString;
    public string SfxVolumeSaveString => sfxVolumeSaveString;
    public string SfxMuteSaveString => sfxMuteSaveString;
    
    private const string masterVolumeSaveString = "MasterVolumeSave";
    private const string masterMuteSaveString = "MasterMuteSave";

    private const string bgmVolumeSaveString = "BGMVolumeSave";
    private const string bgmMuteSaveString = "BGMMuteSave";

    private const string sfxVolumeSaveString = "SFXVolumeSave";
    private const string sfxMuteSaveString = "SFXMuteSave";
    
    /// <summary>
    /// Returns full volume, 1, when the key was never saved.
    /// </summary>
    public float LoadVolume(string key) => LoadKeyOnPlayerPrefs(key, 1f);

    public void SaveVolume(string key, float value)
    {
        SaveKeyOnPlayerPrefs(key, value);
    }
    
    public bool LoadMute(string key) => LoadKeyOnPlayerPrefs(key, false);

    public void SaveMute(string key, bool value)
    {
        SaveKeyOnPlayerPrefs(key, value);
    }
    
    public bool IsSFXEnabled()
    {
        // Returns true only when both mute keys read true and both volumes are above 0. Each key
        // falls back to true or 1 when absent, so an empty PlayerPrefs gives true, while a saved
        // SFX volume of 0 gives false.
        return LoadKeyOnPlayerPrefs(masterMuteSaveString, true) && 
               LoadKeyOnPlayerPrefs(sfxMuteSaveString, true) && 
               LoadKeyOnPlayerPrefs(masterVolumeSaveString, 1f) > 0f && 
               LoadKeyOnPlayerPrefs(sfxVolumeSaveString, 1f) > 0f;
    }
    
    /// <summary>
    /// Resolution, screen mode, fps, vsync and quality go to PlayerPrefs. The rest of these
    /// settings go to the cached file through SaveKey.
    /// </summary>
    private const string resolutionWidthSaveString = "ResolutionWidthSave";
    private const string resolutionHeightSaveString = "ResolutionHeightSave";
    private const string screenModeString = "ScreenModeSave";
    private const string languageString = "LanguageSave";
    private const string fpsIndexSaveString = "FpsSave";
    private const string vsyncSaveString = "VSyncSave";
    private const string qualitySaveString = "QualitySave";
    private const string runTimerSettingString = "RunTimerSettingSave";
    private const string disableRewardAnimationsSettingString = "DisableRewardAnimationsSave";
    private const string battleSpeedSettingString = "BattleSpeedSave";
    private const string noDiceRollingSettingString = "NoDiceRollingSave";
    private const string screenShakeSaveString = "ScreenshakeSave";
    private const string disableVFXSettingString = "DisableVFXSettingSave";

    public bool HasResolutionWidthSaveKey()
    {
        return HasKeyOnPlayerPrefs(resolutionWidthSaveString); 
    }

    public void SaveResolutionWidth(int value)
    {
        SaveKeyOnPlayerPrefs(resolutionWidthSaveString, value);
    }

    /// <summary>
    /// Reads with no default value. HasResolutionWidthSaveKey lets callers check first, and the
    /// same holds for the other PlayerPrefs loaders without defaults.
    /// </summary>
    public int LoadResolutionWidth() => LoadKeyOnPlayerPrefs<int>(resolutionWidthSaveString);

    public void SaveResolutionHeight(int value)
    {
        SaveKeyOnPlayerPrefs(resolutionHeightSaveString, value);
    }
    
    public int LoadResolutionHeight() => LoadKeyOnPlayerPrefs<int>(resolutionHeightSaveString);

    public bool HasScreenModeSaveKey()
    {
        return HasKeyOnPlayerPrefs(screenModeString);
    }
    
    public int LoadScreenMode() => LoadKeyOnPlayerPrefs<int>(screenModeString);

    public void SaveScreenMode(int value)
    {
        SaveKeyOnPlayerPrefs(screenModeString, value);
    }

    public bool LoadVsync() => LoadKeyOnPlayerPrefs(vsyncSaveString, false);

    public void SaveVsync(bool value)
    {
        SaveKeyOnPlayerPrefs(vsyncSaveString, value);
    }

    public bool HasFpsIndexSaveKey()
    {
        return HasKeyOnPlayerPrefs(fpsIndexSaveString);
    }
    
    public int LoadFpsIndex() => LoadKeyOnPlayerPrefs<int>(fpsIndexSaveString);

    public void SaveFpsIndex(int value)
    {
        SaveKeyOnPlayerPrefs(fpsIndexSaveString, value);
    }
    
    public bool HasQualitySaveKey()
    {
        return HasKeyOnPlayerPrefs(qualitySaveString);
    }
    
    public void SaveQuality(int value)
    {
        SaveKeyOnPlayerPrefs(qualitySaveString, value);
    }
    
    public int LoadQuality() => LoadKeyOnPlayerPrefs<int>(qualitySaveString);
    
    /// <summary>
    /// The cached-file settings below flush on save, except SaveScreenShake. Their loaders either
    /// take a default or have a matching Has method to check beforehand.
    /// </summary>
    public void SaveRunTimerSetting(bool value)
    {
        SaveKey(runTimerSettingString, value, true);
    }
    
    public bool LoadRunTimerSetting() => LoadKey<bool>(runTimerSettingString);

    public bool HasRunTimerSettingSaveKey() => HasKey(runTimerSettingString);
    
    public void SaveNoDiceRollingSetting(bool value)
    {
        SaveKey(noDiceRollingSettingString, value, true);
    }
    
    public bool LoadNoDiceRollingSetting() => LoadKey<bool>(noDiceRollingSettingString);

    public bool HasNoDiceRollingSettingSaveKey() => HasKey(noDiceRollingSettingString);
    
    public void SaveBattleSpeedSetting(int value)
    {
        SaveKey(battleSpeedSettingString, value, true);
    }
    
    /// <summary>
    /// Returns 0 when the key was never saved.
    /// </summary>
    public int LoadBattleSpeedSetting() => LoadKey(battleSpeedSettingString, 0);

    public bool HasBattleSpeedSettingSaveKey() => HasKey(battleSpeedSettingString);
    
    public void SaveDisableRewardAnimationsSetting(bool value)
    {
        SaveKey(disableRewardAnimationsSettingString, value, true);
    }
    
    /// <summary>
    /// Returns false when the key was never saved.
    /// </summary>
    public bool LoadDisableRewardAnimationsSetting() => LoadKey(disableRewardAnimationsSettingString, false);

    public bool HasDisableRewardAnimationsSettingSaveKey() => HasKey(disableRewardAnimationsSettingString);
    
    public void SaveLanguage(int languageIndex)
    {
        SaveKey(languageString, languageIndex, true);
    }
    
    public int LoadLanguage() => LoadKey<int>(languageString);

    public bool HasLanguageSaveKey() => HasKey(languageString);
    
    
    public void SaveDisableVFXSetting(bool value)
    {
        SaveKey(disableVFXSettingString, value, true);
    }
    
    public bool LoadDisableVFXSetting() => LoadKey<bool>(disableVFXSettingString);

    public bool HasDisableVFXSettingSaveKey() => HasKey(disableVFXSettingString);
    
    public void SaveScreenShake(bool value)
    {
        // Writes to the cache without a flush. Its loader defaults to true when the key is absent.
        SaveKey(screenShakeSaveString, value);
    }
    
    public bool LoadScreenShake() => LoadKey(screenShakeSaveString, true);

    public bool HasScreenShakeSaveKey() => HasKey(screenShakeSaveString);
    
    private const string controlsString = "ControlsSave";
    
    public void SaveControls(int controlsIndex)
    {
        SaveKey(controlsString, controlsIndex, true);
    }
    
    public int LoadControls() => LoadKey<int>(controlsString);

    public bool HasControlsSaveKey() => HasKey(controlsString);

    private const string agreementString = "AgreementSave";
    public void SaveAgreement(bool value)
    {
        SaveKey(agreementString, value, true);
    }
    
    public bool LoadAgreement() => LoadKey<bool>(agreementString);

    public bool HasAgreementSaveKey() => HasKey(agreementString);
    
    private const string introductionCutsceneString = "IntroductionCutsceneSave";
    
    public void SaveIntroductionCutscene(bool value)
    {
        SaveKey(introductionCutsceneString, value, true);
    }
    
    public bool LoadIntroductionCutscene() => LoadKey<bool>(introductionCutsceneString);

    public bool HasIntroductionCutsceneSaveKey() => HasKey(introductionCutsceneString);

    #endregion
    
    #region Mods
    
    private const string modVirtuesSetSelectionString = "ModVirtuesSetSelectionString";

    /// <summary>
    /// Stored as a whole struct through ES3 under the character name plus the key suffix. For
    /// example, "Orion" gives "OrionModVirtuesSetSelectionString". Each of the four mod kinds keeps
    /// a Selection key and a separate Battle key.
    /// </summary>
    public struct ModVirtuesSetSave
    {
        public string PublishedId;
        public string SetId;
    }
    
    public void SaveModVirtuesSetSelection(ModVirtuesSetSave value, string characterName)
    {
        // Flushes right away, like every mod setter in this region.
        SaveKey(characterName + modVirtuesSetSelectionString, value, true);
    }
    
    /// <summary>
    /// Reads with no default value, so callers check HasModVirtuesSetSelectionSaveKey first.
    /// </summary>
    public ModVirtuesSetSave LoadModVirtuesSetSelection(string characterName) => LoadKey<ModVirtuesSetSave>(characterName + modVirtuesSetSelectionString);

    public bool HasModVirtuesSetSelectionSaveKey(string characterName) => HasKey(characterName + modVirtuesSetSelectionString);
    
    /// <summary>
    /// Removes the key from both the cache and the default location, without a flush.
    /// </summary>
    public void DeleteModVirtuesSetSelectionSaveKey(string characterName) => DeleteKey(characterName + modVirtuesSetSelectionString);
    
    private const string modVirtuesSetBattleString = "ModVirtuesSetBattleString";

    public void SaveModVirtuesSetBattle(ModVirtuesSetSave value, string characterName)
    {
        SaveKey(characterName + modVirtuesSetBattleString, value, true);
    }
    
    public ModVirtuesSetSave LoadModVirtuesSetBattle(string characterName) => LoadKey<ModVirtuesSetSave>(characterName + modVirtuesSetBattleString);

    public bool HasModVirtuesSetBattleSaveKey(string characterName) => HasKey(characterName + modVirtuesSetBattleString);
    
    public void DeleteModVirtuesSetBattleSaveKey(string characterName) => DeleteKey(characterName + modVirtuesSetBattleString);
    
    private const string modStarterDiceSetSelectionString = "ModStarterDiceSetSelectionString";

    /// <summary>
    /// Same two-string shape and key scheme as ModVirtuesSetSave, under the starter-dice suffixes.
    /// </summary>
    public struct ModStarterDiceSetSave
    {
        public string PublishedId;
        public string SetId;
    }
    
    public void SaveModStarterDiceSetSelection(ModStarterDiceSetSave value, string characterName)
    {
        SaveKey(characterName + modStarterDiceSetSelectionString, value, true);
    }
    
    public ModStarterDiceSetSave LoadModStarterDiceSetSelection(string characterName) => LoadKey<ModStarterDiceSetSave>(characterName + modStarterDiceSetSelectionString);

    public bool HasModStarterDiceSetSelectionSaveKey(string characterName) => HasKey(characterName + modStarterDiceSetSelectionString);
    
    public void DeleteModStarterDiceSetSelectionSaveKey(string characterName) => DeleteKey(characterName + modStarterDiceSetSelectionString);
    
    private const string modStarterDiceSetBattleString = "ModStarterDiceSetBattleString";

    public void SaveModStarterDiceSetBattle(ModStarterDiceSetSave value, string characterName)
    {
        SaveKey(characterName + modStarterDiceSetBattleString, value, true);
    }
    
    public ModStarterDiceSetSave LoadModStarterDiceSetBattle(string characterName) => LoadKey<ModStarterDiceSetSave>(characterName + modStarterDiceSetBattleString);

    public bool HasModStarterDiceSetBattleSaveKey(string characterName) => HasKey(characterName + modStarterDiceSetBattleString);
    
    public void DeleteModStarterDiceSetBattleSaveKey(string characterName) => DeleteKey(characterName + modStarterDiceSetBattleString);
    
    private const string modBlessingsSetSelectionString = "ModBlessingsSetSelectionString";

    /// <summary>
    /// Same two-string shape and key scheme, under the blessings suffixes.
    /// </summary>
    public struct ModBlessingsSetSave
    {
        public string PublishedId;
        public string SetId;
    }
    
    public void SaveModBlessingsSetSelection(ModBlessingsSetSave value, string characterName)
    {
        SaveKey(characterName + modBlessingsSetSelectionString, value, true);
    }
    
    public ModBlessingsSetSave LoadModBlessingsSetSelection(string characterName) => LoadKey<ModBlessingsSetSave>(characterName + modBlessingsSetSelectionString);

    public bool HasModBlessingsSetSelectionSaveKey(string characterName) => HasKey(characterName + modBlessingsSetSelectionString);
    
    public void DeleteModBlessingsSetSelectionSaveKey(string characterName) => DeleteKey(characterName + modBlessingsSetSelectionString);
    
    private const string modBlessingsSetBattleString = "ModBlessingsSetBattleString";

    public void SaveModBlessingsSetBattle(ModBlessingsSetSave value, string characterName)
    {
        SaveKey(characterName + modBlessingsSetBattleString, value, true);
    }
    
    public ModBlessingsSetSave LoadModBlessingsSetBattle(string characterName) => LoadKey<ModBlessingsSetSave>(characterName + modBlessingsSetBattleString);

    public bool HasModBlessingsSetBattleSaveKey(string characterName) => HasKey(characterName + modBlessingsSetBattleString);
    
    public void DeleteModBlessingsSetBattleSaveKey(string characterName) => DeleteKey(characterName + modBlessingsSetBattleString);
    
    private const string modSentinelsSetSelectionString = "ModSentinelsSetSelectionString";

    /// <summary>
    /// Same two-string shape and key scheme, under the Sentinels suffixes.
    /// </summary>
    public struct ModSentinelsSetSave
    {
        public string PublishedId;
        public string SetId;
    }
    
    public void SaveModSentinelsSetSelection(ModSentinelsSetSave value, string characterName)
    {
        SaveKey(characterName + modSentinelsSetSelectionString, value, true);
    }
    
    public ModSentinelsSetSave LoadModSentinelsSetSelection(string characterName) => LoadKey<ModSentinelsSetSave>(characterName + modSentinelsSetSelectionString);

    public bool HasModSentinelsSetSelectionSaveKey(string characterName) => HasKey(characterName + modSentinelsSetSelectionString);
    
    public void DeleteModSentinelsSetSelectionSaveKey(string characterName) => DeleteKey(characterName + modSentinelsSetSelectionString);
    
    private const string modSentinelsSetBattleString = "ModSentinelsSetBattleString";

    public void SaveModSentinelsSetBattle(ModSentinelsSetSave value, string characterName)
    {
        SaveKey(characterName + modSentinelsSetBattleString, value, true);
    }
    
    public ModSentinelsSetSave LoadModSentinelsSetBattle(string characterName) => LoadKey<ModSentinelsSetSave>(characterName + modSentinelsSetBattleString);

    public bool HasModSentinelsSetBattleSaveKey(string characterName) => HasKey(characterName + modSentinelsSetBattleString);
    
    public void DeleteModSentinelsSetBattleSaveKey(string characterName) => DeleteKey(characterName + modSentinelsSetBattleString);

    #endregion
}
