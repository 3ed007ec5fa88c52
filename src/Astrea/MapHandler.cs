/*
 * Builds and tracks the map for each area of a run, stored in this ScriptableObject asset.
 * PopulateMap seeds randomness from the run seed and area index, builds one MapLevel for each area
 * level before the last (it can skip the first two), then appends one boss level and records which
 * levels open with a battle. mapPlayerTracker holds the player's area, level and node position,
 * where -1 for level and node marks a new area before any node is chosen. NodePressed moves that
 * position, and SetBattleScene picks the reward and scene setup from the chosen node. The node
 * then either grants its reward on the map or is saved before the map is left through a coroutine.
 * The seed helpers join the run seed with the tracker indexes to give each node its own seed.
 */
using UnityEngine;
using GalreNia;
using GalreNia.Events;
using NaughtyAttributes;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;

namespace Astrea
{
    /// <summary>
    /// Scriptable Object to store map data
    /// </summary>
    [CreateAssetMenu(fileName = "MapHandler", menuName = "Data/Handlers/MapHandler")]
    public class MapHandler : ScriptableObject
    {
        [Header("Map Player Tracker")]
        [SerializeField]
        private MapPlayerTracker mapPlayerTracker;
        public MapPlayerTracker MapPlayerTracker => mapPlayerTracker;

        [Header("Map")]
        [HorizontalLine(2, EColor.Black)]
        [SerializeField]
        private Map map;
        [SerializeField]
        private MapHistory mapHistory;
        public MapPaths MapPaths;
        
        [Header("Areas")]
        [SerializeField]
        private AreaEnum[] areaOrder;
        [SerializeField]
        private AreaEnum firstTimePlayingAreaEnum;

        [Header("Reward")]
        [SerializeField]
        private ClearingReward currentReward;
        [SerializeField]
        private ClearingReward normalBattleReward;
        [SerializeField]
        private ClearingReward hardBattleReward;
        [SerializeField]
        private ClearingReward corruptedOracleBattleReward;
        [SerializeField]
        private ClearingReward bossBattleReward;
        [SerializeField]
        private ClearingRewardsList clearingRewardsList;

        [Header("Events")]
        [SerializeField]
        private CustomEventSetup currentCustomEventSetup;
        [SerializeField]
        private CustomEventSetupsList customEventSetupsList;

        [Header("Battle Scene Setup")]
        [SerializeField]
        private BattleSceneSetup currentBattleSceneSetup;
        [SerializeField]
        private BattleSetup battleSetup;
        [SerializeField]
        private EventSetup eventSetup;
        [SerializeField]
        private RewardSetup rewardSetup;
        [SerializeField]
        private ShopSetup shopSetup;
        [SerializeField]
        private TutorialSetup tutorialSetup;
        [SerializeField]
        private bool overrideSetBattleScene;

        [Header("Current Battle")]
        [SerializeField]
        private BattleCorruptedAnimals currentBattle;

        [Header("Game Events")]
        [SerializeField]
        private BoolEvent OnToggleMap;
        [SerializeField]
        private VoidEvent OnGoToMapAlreadyOnMap;

        [Header("Assets")]
        [SerializeField]
        private SaveSystem saveSystem;
        [SerializeField]
        private PlayerData playerData;
        [SerializeField]
        private GameController gameController;
        [SerializeField]
        [Expandable]
        private PlayerRunData playerRunData;
        [SerializeField]
        private PlayerProgressionData playerProgressionData;

        [Header("Difficulty Level")]
        [SerializeField]
        private DifficultyLevel astreaLevel;
        [SerializeField]
        private DifficultyLevel anomalyLevel;

        [Header("First Time Playing with Moonie")]
        [SerializeField]
        private Location starShardLocation;

        [Header("Demo")]
        [SerializeField]
        private AreaEnum normalArea1AreaEnum;
        [SerializeField]
        private AreaEnum demoArea1AreaEnum;

        /// <summary>
        /// Not serialized, so it lives only in memory and PopulateBattleIndexes rebuilds it. It
        /// holds the MapLevels indexes whose first node is a battle.
        /// </summary>
        [System.NonSerialized]
        private List<int> battleIndexes = new List<int>();
        /// <summary>
        /// Callbacks added through AddOnLastShopNodeExit. NodePressed invokes them once and clears
        /// them when the player picks a node on a different level, and PopulateMap drops them.
        /// </summary>
        System.Action OnLastNodeExit;

        public int CurrentNodeIndex => GetCurrentNodeIndex();
        /// <summary>
        /// A node index of -1 means no node has been picked in this level yet. It is read as 0 so
        /// that CurrentNodeData and the seed digits still get a usable index.
        /// </summary>
        private int GetCurrentNodeIndex()
        {
            int currentNodeIndex = mapPlayerTracker.CurrentNodeIndex;

            if (currentNodeIndex == -1)
            {
                Debug.Log("------ GetCurrentNodeIndex trying to get a -1 index. Fallback to index 0 --------");
                currentNodeIndex = 0;
            }

            return currentNodeIndex;
        }


        /// <summary>
        /// ResetMapToNewArea and OnResetToStartRunState set the level index to -1 until a node is
        /// pressed.
        /// </summary>
        public bool IsStartingNewArea => CurrentAreaLevelIndex == -1;
        public int CurrentAreaLevelIndex => mapPlayerTracker.CurrentAreaLevelIndex;
        public int CurrentAreaIndex => mapPlayerTracker.CurrentAreaIndex;
        /// <summary>
        /// Area index 3 is the highest one, because ResetMapToNewArea clamps the area index to 3.
        /// </summary>
        public bool IsOnAstreasHeart => CurrentAreaIndex == 3;
        /// <summary>
        /// Only the node index falls back to 0. While CurrentAreaLevelIndex is still -1, the List
        /// indexer throws ArgumentOutOfRangeException.
        /// </summary>
        public NodeData CurrentNodeData => map.MapLevels[CurrentAreaLevelIndex].NodeDatas[CurrentNodeIndex];
        public Map Map => map;
        public MapHistory MapHistory => mapHistory;

        public AreaEnum CurrentArea => GetCurrentAreaEnum();
        /// <summary>
        /// Outside the demo, area 0 uses firstTimePlayingAreaEnum until the save reports the
        /// sentinel shop as passed. Every other case indexes areaOrder by the area index.
        /// </summary>
        public AreaEnum GetCurrentAreaEnum()
        {
            if (!gameController.IsDemo && CurrentAreaIndex == 0 && !saveSystem.IsPassedTroughSentinelShopFirstTime())
            {
                return firstTimePlayingAreaEnum;
            }
            else
            {
                return areaOrder[CurrentAreaIndex];
            }
        }
        public ClearingReward CurrentReward => currentReward;
        public CustomEventSetup CurrentCustomEventSetup => currentCustomEventSetup;
        public BattleSceneSetup CurrentBattleSceneSetup => currentBattleSceneSetup;
        public PlayerData PlayerData => playerData;
        public bool CorruptionSourceBattle => currentBattle.IsCorruptionSourceBattle();
        public bool CorruptionSourceBattleIgnorePositioning => currentBattle.IsCorruptionSourceBattleIgnoreCorruptionSourcePositioning();
        public bool IsAlwaysSpawnInTheMiddleBattle => currentBattle.IsAlwaysSpawnInTheMiddleBattle();
        public bool BossBattle => CurrentNodeData.NodeEnum == NodeEnum.BATTLEBOSS;
        public bool CorruptedOracleBattle => CurrentNodeData.NodeEnum == NodeEnum.BATTLECORRUPTEDORACLE;
        public List<int> BattleIndexes => battleIndexes;
        /// <summary>
        /// These checks compare references with the assigned setup assets, so they only hold after
        /// SetBattleScene, SetTutorialSetup or a similar setter has stored that exact asset.
        /// </summary>
        public bool IsShopSetup => currentBattleSceneSetup == shopSetup;
        public bool IsBattleSetup => currentBattleSceneSetup == battleSetup;
        public bool IsEventSetup => currentBattleSceneSetup == eventSetup;
        public bool IsTutorialSetup => currentBattleSceneSetup == tutorialSetup;

        public void ResetMapToNewArea()
        {
            mapPlayerTracker.CurrentNodeIndex = -1;
            mapPlayerTracker.CurrentAreaLevelIndex = -1;

            // The index only moves forward up to the cap. For example, area 2 becomes 3, and area
            // 3 stays 3, so that area is built again.
            mapPlayerTracker.CurrentAreaIndex = Mathf.Min(CurrentAreaIndex + 1, 3);
            saveSystem.SaveMapPlayerTrackerRepeatedEvents();

            // A new history entry is added for each area, so MapHistory's VisitedArea positions
            // follow CurrentAreaIndex. PopulateMap has to run after the index change, because it
            // seeds and builds from CurrentAreaIndex.
            mapHistory.SetupNextAreaAndSaveMapHistory();
            PopulateMap();

            if (IsOnAstreasHeart)
            {
                anomalyLevel.UnsubscribeDifficultyLevelEveryXTurnsEffect();
            }

            ReferenceSingleton<AnalyticsManager>.Instance.StarShardsPerAreaAnalytics(false);
        }

        [Button]
        public void PopulateMap()
        {
            Debug.Log("-----PopulateMap-----");

            // Registered exit callbacks belong to the map being replaced, so they are dropped here
            // without running.
            OnLastNodeExit = null;

            // Pick astrea level areas
            if (IsOnAstreasHeart)
            {
                // This runs before any level is read from CurrentArea below.
                astreaLevel.InitializeAstreasHeartLevelAreaOrder(areaOrder);
            }

            map.MapLevels.Clear();
            // This list is a way for us to not pick repeated battles, 
            // but battles will remain in the BattleIndexes list
            List<string> battlePackageNamesAlreadyPicked = new List<string>();
            // The generator is seeded with the run seed plus the area index. For example, seed
            // 1000 in area 2 gives 1002, so building the same area of the same run again
            // reproduces the random picks below.
            RandomUtilities.SetUnityEngineRandomInitStateSeed(playerRunData.GetSeed() + CurrentAreaIndex);

            // The unlock is read once, before the loop.
            bool hasUnlockedStartingStarBlessingAndDice = playerData.CurrentCharacter.IsStartingStarBlessingAndDiceUnlocked();
            // Skipped levels shift positions. If the area has 6 levels and levels 0 and 1 are
            // skipped, MapLevels holds area levels 2, 3 and 4 plus the boss, giving a Count of 4.
            // The index passed on is therefore the AreaLevels index, not the MapLevels one.
            for (int i = 0; i < CurrentArea.AreaLevels.Length - 1; i++) // -1 to avoid filling in the boss battle
            {
                if (!gameController.IsDemo)
                {
                    // Outside the demo, area 0 drops its first two levels while the current
                    // character hasn't unlocked its starting star blessing and dice.
                    if(CurrentAreaIndex == 0 && !hasUnlockedStartingStarBlessingAndDice && i < 2)
                    {
                        continue;
                    }
                }
                else // on demo only remove nodes if its the first time playing with the character
                {
                    // In the demo the same first two levels are dropped, but only while the
                    // matching first-time flag for Moonie or Cellarius is set.
                    if (i <= 1 && ((playerData.CurrentCharacter == playerProgressionData.MoonieCharacter && playerProgressionData.FirstTimePlayingWithMoonieDemo ) || 
                        (playerData.CurrentCharacter == playerProgressionData.CellariusCharacter && playerProgressionData.FirstTimePlayingWithCellariusDemo)))
                    {
                        continue;
                    }
                }

                 
                PopulateMapLevel(i, battlePackageNamesAlreadyPicked);
            }

            // The boss level is always appended last, so its index is MapLevels.Count - 1.
            PopulateBossLevel();

            // This runs after every level exists, because it reads the first node of each one.
            PopulateBattleIndexes();

            // In areas 1 and 2, a tracker position loaded from a save is clamped into the rebuilt
            // map so that CurrentNodeData stays in range.
            if (mapPlayerTracker.CurrentAreaIndex == 1 || mapPlayerTracker.CurrentAreaIndex == 2 )
            {
                // With 5 levels, a saved level index of 7 becomes 4 (the boss level) when the save
                // says a battle is in progress, and 3 otherwise.
                if (mapPlayerTracker.CurrentAreaLevelIndex > map.MapLevels.Count - 1)
                {
                    if (saveSystem.IsOnBattle())
                    {
                        mapPlayerTracker.CurrentAreaLevelIndex = map.MapLevels.Count - 1;
                    }
                    else
                    {
                        mapPlayerTracker.CurrentAreaLevelIndex = map.MapLevels.Count - 2;
                    }
                }

                // If that level has 2 nodes, a saved node index of 4 becomes 1. A level index of
                // -1 is left alone.
                if (mapPlayerTracker.CurrentAreaLevelIndex > -1 && mapPlayerTracker.CurrentNodeIndex > map.MapLevels[mapPlayerTracker.CurrentAreaLevelIndex].NodeDatas.Count - 1)
                {
                    mapPlayerTracker.CurrentNodeIndex = map.MapLevels[mapPlayerTracker.CurrentAreaLevelIndex].NodeDatas.Count - 1;
                }
            }
        }

        /// <summary>
        /// Populates a map level
        /// </summary>
        /// <param name="index"> Level index </param>
        private void PopulateMapLevel(int index, List<string> battlePackageNamesAlreadyPicked)
        {
            // The level is appended first and then filled according to its kind. Battle kinds get
            // one node per normal and hard battle, and FIXEDLOCATION gets its first location's
            // node. Other kinds get one node per listed location in shuffled order, or only the
            // star-shard node in one area-0 case.
            MapLevel mapLevel = new MapLevel();
            map.MapLevels.Add(mapLevel);

            AreaLevel currentAreaLevel = CurrentArea.AreaLevels[index];

            // Random battle levels
            List<AreaLevelEnum> battleLevels = new List<AreaLevelEnum>();
            battleLevels.Add(AreaLevelEnum.FIRST); 
            battleLevels.Add(AreaLevelEnum.SECOND); 
            battleLevels.Add(AreaLevelEnum.THIRD); 
            battleLevels.Add(AreaLevelEnum.SHUFFLE);
            battleLevels.Add(AreaLevelEnum.BOSS);

            // Only the kinds listed above get battle nodes.
            if (battleLevels.Contains(currentAreaLevel.AreaLevelEnum))
            {
                // For example, 2 normal and 1 hard give 3 empty nodes, which the two calls below
                // fill.
                int nodeAmount = currentAreaLevel.BattleNormalAmount + currentAreaLevel.BattleHardAmount;
                for (int i = 0; i < nodeAmount; i++)
                {
                    mapLevel.NodeDatas.Add(new NodeData());
                }
                // Both battle steps take nodes from this list, so no node is given two battles.
                List<NodeData> nodeDatas = mapLevel.NodeDatas.Duplicate();

                // Normal battles run first and take nodes from the front. Hard battles then draw
                // at random from the nodes left, which are the trailing ones.
                PopulateNormalBattle(battlePackageNamesAlreadyPicked, currentAreaLevel, nodeDatas);
                PopulateHardBattle(battlePackageNamesAlreadyPicked, currentAreaLevel, nodeDatas);
            }
            else if (currentAreaLevel.AreaLevelEnum == AreaLevelEnum.FIXEDLOCATION)
            {
                NodeData nodeData = new NodeData();

                // Only the first location of a fixed level is used.
                nodeData = currentAreaLevel.Locations[0].GetNodeData();

                mapLevel.NodeDatas.Add(nodeData);
            }
            else
            {
                // The index here is the AreaLevels index, so this stays area level 3 even when
                // earlier levels were skipped. When its condition holds, the star-shard node is
                // the level's only node, and the return skips the location list.
                if (CurrentAreaIndex == 0 && index == 3)
                {
                    if (!gameController.IsDemo)
                    {
                        if (playerData.CurrentCharacter.CharacterProgression.CharacterXP == 0 && saveSystem.IsPassedTroughSentinelShopFirstTime())
                        {
                            mapLevel.NodeDatas.Add(starShardLocation.GetNodeData());
                            return;
                        }
                    }
                    else
                    {
                        if ((playerData.CurrentCharacter == playerProgressionData.MoonieCharacter && playerProgressionData.FirstTimePlayingWithMoonieDemo) ||
                        (playerData.CurrentCharacter == playerProgressionData.CellariusCharacter && playerProgressionData.FirstTimePlayingWithCellariusDemo))
                        {
                            mapLevel.NodeDatas.Add(starShardLocation.GetNodeData());
                            return;
                        }
                    }
                }
                // Node order in the level follows this shuffled list, so it varies with the area
                // seed.
                List<Location> randomLocations = currentAreaLevel.Locations.DuplicateAsList();
                randomLocations.Shuffle();

                // Used to avoid repeating random locations
                List<Location> locationsAlreadyPicked = new List<Location>();

                for (int j = 0; j < randomLocations.Count; j++)
                {
                    NodeData nodeData = new NodeData();

                    Location randomLocation = randomLocations[j];
                    // A RandomLocation is rerolled until it gives a location not yet used in this
                    // level. The level needs at least as many distinct results as it has
                    // RandomLocation entries, or the loop never ends. Repeats across different
                    // levels are still possible.
                    if (randomLocation is RandomLocation)
                    {
                        RandomLocation rndLoc = randomLocation as RandomLocation;

                        randomLocation = rndLoc.GetLocation();
                        while (locationsAlreadyPicked.Contains(randomLocation))
                        {
                            randomLocation = rndLoc.GetLocation();
                        }
                        locationsAlreadyPicked.Add(randomLocation);
                    }

                    nodeData = randomLocation.GetNodeData();
                    // Events whose name contains "Ambush" also get a battle package. Names
                    // containing "Hard" draw from the area's hard pool. Otherwise the area's
                    // shuffle pool is used when it has entries, else the normal battles from all
                    // non-boss levels.
                    if (nodeData.NodeEnum == NodeEnum.EVENT && nodeData.Event.Contains("Ambush"))
                    {
                        List<BattleCorruptedAnimals> ShuffleCorruptedAnimalsToUseTemp = new List<BattleCorruptedAnimals>();
                        if (nodeData.Event.Contains("Hard"))
                        {
                            ShuffleCorruptedAnimalsToUseTemp.AddRange(CurrentArea.ShuffleHardBattleCorruptedAnimals);
                        }
                        else if (CurrentArea.ShuffleBattleCorruptedAnimals.Count > 0)
                        {
                            ShuffleCorruptedAnimalsToUseTemp.AddRange(CurrentArea.ShuffleBattleCorruptedAnimals);
                        }
                        else
                        {
                            ShuffleCorruptedAnimalsToUseTemp = CurrentArea.GetNormalBattleCorruptedAnimalsFromAreaLevelsButBoss();
                        }

                        // The asset's name is stored, not the asset. Sharing the picked-name list
                        // with the battle steps keeps packages from repeating across the whole
                        // area.
                        string pickedCorruptedAnimal = ShuffleCorruptedAnimalsToUseTemp.PopRandom().name;
                        while (battlePackageNamesAlreadyPicked.Contains(pickedCorruptedAnimal))
                        {
                            pickedCorruptedAnimal = ShuffleCorruptedAnimalsToUseTemp.PopRandom().name;
                        }
                        battlePackageNamesAlreadyPicked.Add(pickedCorruptedAnimal);

                        nodeData.BattlePackage = pickedCorruptedAnimal;
                    }

                    mapLevel.NodeDatas.Add(nodeData);
                }
            }
        }

        private void PopulateNormalBattle(List<string> battlePackageNamesAlreadyPicked, AreaLevel currentAreaLevel,  List<NodeData> nodeDatas)
        {

            // The area's shared shuffle pool wins when it has entries. Otherwise the pool is this
            // level's own battle list.
            List<BattleCorruptedAnimals> ShuffleCorruptedAnimalsToUseTemp = new List<BattleCorruptedAnimals>();
            if (CurrentArea.ShuffleBattleCorruptedAnimals.Count > 0)
            {
                ShuffleCorruptedAnimalsToUseTemp = CurrentArea.ShuffleBattleCorruptedAnimals.Duplicate();
            }
            else
            {
                ShuffleCorruptedAnimalsToUseTemp = currentAreaLevel.BattleCorruptedAnimals.Duplicate();
            }

            for (int i = 0; i < currentAreaLevel.BattleNormalAmount; i++)
            {
                // PopRandom removes each draw, so every reroll shrinks the pool. The pool must
                // still hold a name not yet used in this area.
                string pickedCorruptedAnimal = ShuffleCorruptedAnimalsToUseTemp.PopRandom().name;
                while (battlePackageNamesAlreadyPicked.Contains(pickedCorruptedAnimal))
                {
                    pickedCorruptedAnimal = ShuffleCorruptedAnimalsToUseTemp.PopRandom().name;
                }
                battlePackageNamesAlreadyPicked.Add(pickedCorruptedAnimal);


                // Normal battles fill nodes from the front of the list.
                var nodeData = nodeDatas.PopFirst();
                nodeData.Reward = normalBattleReward.name;
                nodeData.NodeEnum = NodeEnum.BATTLENORMAL;
               
                nodeData.BattlePackage = pickedCorruptedAnimal;
            }
        }

        private void PopulateHardBattle(List<string> battlePackageNamesAlreadyPicked, AreaLevel currentAreaLevel,  List<NodeData> nodeDatas)
        {
            // A level with no hard battles leaves the pool untouched.
            if (currentAreaLevel.BattleHardAmount <= 0)
                return;
            

            List<BattleCorruptedAnimals> ShuffleCorruptedAnimalsToUseTemp = CurrentArea.ShuffleHardBattleCorruptedAnimals.Duplicate();
            for (int i = 0; i < currentAreaLevel.BattleHardAmount; i++)
            {
                string pickedCorruptedAnimal = ShuffleCorruptedAnimalsToUseTemp.PopRandom().name;
                while (battlePackageNamesAlreadyPicked.Contains(pickedCorruptedAnimal))
                {
                    pickedCorruptedAnimal = ShuffleCorruptedAnimalsToUseTemp.PopRandom().name;
                }
                battlePackageNamesAlreadyPicked.Add(pickedCorruptedAnimal);

                // The node is taken at random from those left after the normal battles.
                var nodeData = nodeDatas.PopRandom();

                
                // The level's CorruptedOracleBattle flag turns every hard node in this level into
                // a corrupted-oracle battle with its own reward.
                if (currentAreaLevel.CorruptedOracleBattle)
                {
                    nodeData.Reward = corruptedOracleBattleReward.name;
                    nodeData.NodeEnum = NodeEnum.BATTLECORRUPTEDORACLE;
                }
                else
                {
                    nodeData.Reward = hardBattleReward.name;
                    nodeData.NodeEnum = NodeEnum.BATTLEHARD;
                }
                nodeData.BattlePackage = pickedCorruptedAnimal;
            }
        }

        private void PopulateBossLevel()
        {
            // The boss node draws from the last area level's battles and isn't checked against the
            // names already picked for this area.
            MapLevel mapLevel = new MapLevel();
            map.MapLevels.Add(mapLevel);
            NodeData nodeData = new NodeData();
            nodeData.Reward = bossBattleReward.name;
            nodeData.NodeEnum = NodeEnum.BATTLEBOSS;

            List<BattleCorruptedAnimals> corruptedAnimals = CurrentArea.AreaLevels.Last().BattleCorruptedAnimals.Duplicate();
            string firstBossPackageName = corruptedAnimals.PopRandom().name;
            nodeData.BattlePackage = firstBossPackageName;

            // When the double-boss anomaly is on outside Astrea's Heart, a second boss name is
            // drawn. It differs from the first one, which was already popped out of the list. It
            // is kept and saved on playerData, while the node itself holds only the first boss.
            if (!IsOnAstreasHeart && anomalyLevel.IsDoubleBossDifficultyLevelActive())
            {
                string secondBossPackageName = corruptedAnimals.PopRandom().name;
                playerData.HiddenAnomalyLevelSecondBossPackageName = secondBossPackageName;
                saveSystem.SaveHiddenAnomalyLevelSecondBossPackageName(false);
            }



            mapLevel.NodeDatas.Add(nodeData);
        }


        /// <summary>
        /// Only each level's first node is checked, and every level must have at least one. Ambush
        /// events carry a package but are left out. For example, levels [normal battle, ambush
        /// event, shop, boss] give [0, 3].
        /// </summary>
        public void PopulateBattleIndexes()
        {
            battleIndexes.Clear();

            for (int i = 0; i < map.MapLevels.Count; i++)
            {
                NodeData nodeData = map.MapLevels[i].NodeDatas[0];
                if (nodeData.BattlePackage != "" && nodeData.NodeEnum != NodeEnum.EVENT)
                {
                    battleIndexes.Add(i);
                }
            }
        }

        /// <summary>
        /// Gets the battle amount of a random map
        /// </summary>
        private int GetBattleAmount()
        {
            // Unlike PopulateBattleIndexes, this count includes any level whose first node has a
            // package, ambush events too.
            int battleAmount = 0;

            for (int i = 0; i < map.MapLevels.Count; i++)
            {
                if (map.MapLevels[i].NodeDatas[0].BattlePackage != "")
                {
                    battleAmount++;
                }
            }

            return battleAmount;
        }

        #region Set things Functions

        public void NodePressed(int nodeIndex, int areaLevelIndex)
        {
            // OnLastNodeExit runs while the tracker still points at the old level. The position
            // has to be stored before SetBattleScene, because that method reads CurrentNodeData.
            bool overworldLevelChanged = false;

            if (mapPlayerTracker.CurrentAreaLevelIndex != areaLevelIndex)
            {
                overworldLevelChanged = true;

                OnLastNodeExit?.Invoke();
                OnLastNodeExit = null;
            }

            mapPlayerTracker.CurrentNodeIndex = nodeIndex;
            mapPlayerTracker.CurrentAreaLevelIndex = areaLevelIndex;

            SetBattleScene();
            // If the node's Reward is empty, SetBattleScene keeps the previous currentReward, and
            // that older reward decides this branch.
            if (currentReward != null && currentReward.DontGoToBattleScene)
            {
                currentReward.ResetRewardsCounter();
                currentReward.GetReward();
                OnGoToMapAlreadyOnMap.Raise();
            }
            else
            {
                // The on-battle flag is what makes PopulateMap, after a load in areas 1 and 2,
                // clamp an out-of-range level to the last level rather than the second to last.
                saveSystem.SaveOnBattle(true);

                if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
                {
                    ReferenceSingleton<InputManager>.Instance.SetJoystickInteractionEnabled(false);
                }
                ReferenceSingleton<CoroutineHandler>.Instance.Run(ExitMapCoroutine());
            }
            
            // The run time and tracker are saved only when the player moves to a different level,
            // after the scene change has started.
            if (overworldLevelChanged)
            {
                saveSystem.SaveLastRunTotalTime();
                saveSystem.SaveMapPlayerTracker(true, true);
            }
        
        }
        private IEnumerator ExitMapCoroutine()
        {
            Debug.Log("Exiting from map!");

            // Hiding the map is scheduled five frames later, so SetupScene below starts while the
            // map is still shown.
            InvokeAlternatives.InvokeAfterMultipleFrames(ReferenceSingleton<CoroutineHandler>.Instance, 5, delegate () { OnToggleMap.Raise(false); });

            CurrentBattleSceneSetup.SetupScene();
            yield return new WaitForSeconds(0.2f);
            
        }


        public void ResetCurrentRewardCounter()
        {
            if (currentReward != null)
            {
                currentReward.ResetRewardsCounter();
            }
            else
            {
                // Building this log message reads CurrentNodeData, so it needs a valid level index
                // too.
                Debug.Log($"Trying to reset Current Reward counter and Current Reward is null. Seed {playerRunData.GetSeed()}, CurrentNodeIndex {CurrentNodeIndex}, CurrentAreaLevelIndex {CurrentAreaLevelIndex}, CurrentAreaIndex {CurrentAreaIndex}, Reward {CurrentNodeData.Reward}");
            }
        }

        public void OnResetToStartRunState()
        {
            // The map is left empty, so PopulateMap must run before anything reads
            // CurrentNodeData. History goes back to a single empty entry for area 0.
            map.MapLevels.Clear();
            mapHistory.OnResetToStartRunState();
            mapPlayerTracker.CurrentNodeIndex = -1;
            mapPlayerTracker.CurrentAreaLevelIndex = -1;
            mapPlayerTracker.CurrentAreaIndex = 0;
        }

        #region setters

        public void SetBattleScene()
        {
            // While the override is on, the setup and reward chosen manually (for example by
            // SetEventDebug) are kept, and this method leaves them alone.
            if (overrideSetBattleScene)
            {
                return;
            }

            // Rewards are stored on nodes by asset name and looked up here.
            if (CurrentNodeData.Reward != string.Empty)
            {
                currentReward = clearingRewardsList.GetClearingReward(CurrentNodeData.Reward);
            }

            List<NodeEnum> battleList = new List<NodeEnum>();
            battleList.Add(NodeEnum.BATTLENORMAL); battleList.Add(NodeEnum.BATTLEHARD); battleList.Add(NodeEnum.BATTLEBOSS); battleList.Add(NodeEnum.BATTLECORRUPTEDORACLE);

            if (battleList.Contains(CurrentNodeData.NodeEnum))
            {
                currentBattleSceneSetup = battleSetup;
            }
            else if (CurrentNodeData.NodeEnum == NodeEnum.EVENT || CurrentNodeData.NodeEnum == NodeEnum.NOTRANDOMEVENT)
            {
                // Events always use the normal battle reward, which replaces any reward looked up
                // above. The custom event is looked up by the node's Event name.
                currentReward = normalBattleReward;
                currentCustomEventSetup = customEventSetupsList.GetCustomEventSetups(CurrentNodeData.Event);
                currentBattleSceneSetup = eventSetup;
            }
            else if (CurrentNodeData.NodeEnum == NodeEnum.REWARD)
            {
                // Any other node kind leaves currentBattleSceneSetup as it was.
                currentBattleSceneSetup = rewardSetup;
            }
            else if (CurrentNodeData.NodeEnum == NodeEnum.SHOP)
            {
                currentBattleSceneSetup = shopSetup;
            }
        }

        public void SetOverrideSetBattleScene(bool value)
        {
            // Only this setter changes the flag here, so the override stays on until it is called
            // with false.
            overrideSetBattleScene = value;
        }

        public void SetClearingReward(ClearingReward clearingReward, bool goToEndOfBattleState = true)
        {
            // The counter is reset before the reward is stored, so seeds built from it start again
            // from count 0. A null reward is accepted and clears currentReward.
            if (clearingReward != null)
            {
                clearingReward.ResetRewardsCounter();
            }
            currentReward = clearingReward;
            if (goToEndOfBattleState)
            {
                ReferenceSingleton<GameStateManager>.Instance.SetEndOfBattleStateWithQueueLockFalse();
            }
        }

        public void SetBattleSceneSetupToBattle()
        {
            currentBattleSceneSetup = battleSetup;
        }

        #endregion setters

        #region Seed
        /// <summary>
        /// Seed obtained from RunData + CurrentNodeIndex + CurrentAreaLevelIndex + CurrentAreaIndex + ClearingRewardRndCount
        /// rndCount is there to not repeat generated numbers
        /// </summary>
        /// <returns> generated seed </returns>
        public int GetSeedWithCurrentMapPlayerTrackerAndCurrentClearingRewardCount()
        {
            string clearingRewardRndCount = "0"; //defaults to 0 so if we dont have clearing reward we still have regular seed
            if (currentReward != null)
            {
                clearingRewardRndCount = currentReward.RewardsCounter.ToString();
            }

            // The digits are joined as text, not added. For example, area 2, level 3, node 1 and
            // counter 4 give "200"+"3"+"1"+"4" = "200314", so the result is seed + 200314. Area 0
            // gives "0", so "0310" parses to 310. int.Parse throws OverflowException once the
            // joined digits exceed int range.
            string indexesAndClearingRewardCount = GetIndexesConcatenated() + clearingRewardRndCount;
            return playerRunData.GetSeed() + int.Parse(indexesAndClearingRewardCount);

        }

        /// <summary>
        /// Multiplying the area by 100 makes areas 1 to 3 contribute "100", "200" and "300", while
        /// area 0 contributes "0".
        /// </summary>
        private string GetIndexesConcatenated()
        {
            // While the area level index is -1, as in a new area before a node is pressed, it
            // falls back to 0 the same way CurrentNodeIndex does, so the string stays all digits.
            return $"" + (CurrentAreaIndex * 100).ToString() + Mathf.Max(CurrentAreaLevelIndex, 0).ToString() + CurrentNodeIndex.ToString();
        }

        /// <summary>
        /// Gets the seed for the player based on their CurrentLevel
        /// </summary>
        /// <returns> seed </returns>
        public int GetSeedWithCurrentMapPlayerTracker()
        {
            // The same digits are used without the counter. For example, area 1, level 2 and node
            // 0 give "10020", so the result is seed + 10020.
            return playerRunData.GetSeed() + int.Parse(GetIndexesConcatenated());
        }
        #endregion Seed

        public void SetTutorialSetup()
        {
            currentBattleSceneSetup = tutorialSetup;
        }

        public void SetEventDebug(CustomEventSetup customEventSetup)
        {
            // The override is turned on first so that a later NodePressed keeps this event instead
            // of the node's own data.
            SetOverrideSetBattleScene(true);
            currentReward = normalBattleReward;
            currentBattleSceneSetup = eventSetup;
            currentCustomEventSetup = customEventSetup;

            Debug.Log(customEventSetup.name);
            Debug.Log(customEventSetup is RewardCustomEventSetup);
        }

        public void AddOnLastShopNodeExit(System.Action action)
        {
            // Actions pile up across calls. They all run once when the player next picks a node on
            // a different level, or they are dropped when the map is built again.
            OnLastNodeExit += action;
        }

        #endregion Set things Functions

    }
}
