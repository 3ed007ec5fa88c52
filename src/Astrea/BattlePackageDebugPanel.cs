/*
 * Builds one debug entry for a battle package and, when the entry is chosen, jumps straight into
 * that battle. Initialize stores the package, fills the preview slots with animals from a shuffled
 * list of the package's animals, and labels the scenario with the first area that holds the
 * package. BattlePackageDebugChosen then works from that stored package. It writes the package
 * into the shared current-battle asset, resets and saves, and returns the hand dice to the bag. It
 * then sets the map tracker's area and level indexes around PopulateMap and loads the battle
 * scene. Initialize has to run before BattlePackageDebugChosen, because the chosen step reads the
 * package it stored.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Astrea
{
    public class BattlePackageDebugPanel : MonoBehaviour
    {
        [Header("Corrupted Animals")]
        [SerializeField]
        private CorruptedAnimalDebug[] corruptedAnimals;
        [Header("Assets")]
        [SerializeField]
        private BattleCorruptedAnimals currentBattleCorruptedAnimals;
        [SerializeField]
        private MapHandler mapHandler;
        [SerializeField]
        private GameStates.EndOfBattleState endOfBattleState;
        [SerializeField]
        private PlayerDiceInventoryData diceBagInventoryData;
        [SerializeField]
        private PlayerDiceHolder playerDiceHolder;
        [SerializeField]
        private SaveSystem saveSystem;

        [Header("Enviroment")]
        [SerializeField]
        private AreaEnumsList areaEnumsList;
        [SerializeField]
        private List<AreaEnviromentData> areaEnviromentData;
        [SerializeField]
        private TextMeshProUGUI scenarioText;

        /// <summary>
        /// The package given to Initialize and read later by BattlePackageDebugChosen.
        /// </summary>
        private BattleCorruptedAnimals battleCorruptedAnimals;

        public void Initialize(BattleCorruptedAnimals battleCorruptedAnimals)
        {
            this.battleCorruptedAnimals = battleCorruptedAnimals;

            List<CorruptedAnimalData> corruptedAnimals = battleCorruptedAnimals.CorruptedAnimals.DuplicateAsList();
            // Shuffled so the preview slots do not always show the package's animals in the same
            // order.
            corruptedAnimals.Shuffle(true);

            // A slot is enabled only if the list has an animal at that index with both
            // AnimationData and a SkeletonDataAsset. For example, 4 slots and 2 animals leave
            // slots 2 and 3 hidden. An animal with missing data logs its name and its slot is
            // hidden too.
            for (int i = 0; i < this.corruptedAnimals.Length; i++)
            {
                bool enableCorruptedAnimal = false;
                if (corruptedAnimals.Count > i)
                {
                    if (corruptedAnimals[i].AnimationData != null)
                    {
                        if (corruptedAnimals[i].AnimationData.SkeletonDataAsset != null)
                        {
                            enableCorruptedAnimal = true;
                        }
                        else
                        {
                            Debug.Log(corruptedAnimals[i].name + ": SkeletonDatAsset null");
                        }
                    }
                    else
                    {
                        Debug.Log(corruptedAnimals[i].name + ": AnimationData null");
                    }
                }

                if (enableCorruptedAnimal)
                {
                    this.corruptedAnimals[i].Initialize(corruptedAnimals[i]);
                }
                else
                {
                    this.corruptedAnimals[i].gameObject.SetActive(false);
                }
            }

            // The first area whose packages contain this one sets the label, and the loop then
            // returns. If no area matches, scenarioText keeps whatever text it had.
            for (int i = 0; i < areaEnumsList.AreaEnums.Length; i++)
            {
                AreaEnum areaEnum = areaEnumsList.AreaEnums[i];
                if (areaEnum.GetAllBattleCorruptedAnimals().Contains(battleCorruptedAnimals))
                {
                    scenarioText.text = "Scenario:\n" + areaEnum.AreaEnviromentData.AreaName;
                    return;
                }
            }
        }

        public void BattlePackageDebugChosen()
        {
            // The shared asset is marked as a debug package battle and pointed at this package
            // before the map, dice and save steps run.
            currentBattleCorruptedAnimals.DebugBattle = true;
            currentBattleCorruptedAnimals.Package = true;
            currentBattleCorruptedAnimals.battleCorruptedAnimalsPackage = battleCorruptedAnimals;
            mapHandler.SetBattleSceneSetupToBattle();
            mapHandler.SetOverrideSetBattleScene(true);
            StartCoroutine(endOfBattleState.ResetPlayerDiceBag());
            ReferenceSingleton<BattleHandler>.Instance.EndOfBattleInitialize();
            saveSystem.SaveOnBattle(true);
            // Adds one of each hand die's dice back to the bag inventory.
            for (int i = 0; i < playerDiceHolder.handDices.Count; i++)
            {
                diceBagInventoryData.IncreaseDiceAmount(playerDiceHolder.handDices[i].Dice, 1, false, true);
            }

            // The area index is the position of the matching area's environment data in
            // areaEnviromentData, and IndexOf gives -1 if it is not in that list. If no area
            // matches, the index keeps its earlier value.
            for (int i = 0; i < areaEnumsList.AreaEnums.Length; i++)
            {
                AreaEnum areaEnum = areaEnumsList.AreaEnums[i];
                if (areaEnum.GetAllBattleCorruptedAnimals().Contains(battleCorruptedAnimals))
                {
                    mapHandler.MapPlayerTracker.CurrentAreaIndex = areaEnviromentData.IndexOf(areaEnum.AreaEnviromentData);
                    break;
                }
            }

            // A package whose first animal is "AstreaAvatar" or "SolsticeAstrea" overrides the
            // area index found above with 3.
            if (currentBattleCorruptedAnimals.battleCorruptedAnimalsPackage.CorruptedAnimals.First().CorruptedAnimalName == "AstreaAvatar" ||
                currentBattleCorruptedAnimals.battleCorruptedAnimalsPackage.CorruptedAnimals.First().CorruptedAnimalName == "SolsticeAstrea")
            {
                mapHandler.MapPlayerTracker.CurrentAreaIndex = 3;
            }

            // This is set to true only for "SolsticeAstrea" and to false for every other package.
            ReferenceSingleton<AssetsReference>.Instance.PlayerData.AstreaFirstPhaseDefeatedStartBattleOnAstreaSecondPhase = currentBattleCorruptedAnimals.battleCorruptedAnimalsPackage.CorruptedAnimals.First().CorruptedAnimalName == "SolsticeAstrea";

            // The map is populated after the area index is set. The level index is set afterwards
            // because the boss case reads the populated map's level count.
            mapHandler.PopulateMap();

            // A package whose asset name contains "Boss" starts on the last level: 5 levels give
            // index 4. Any other package starts on level 0.
            if (currentBattleCorruptedAnimals.battleCorruptedAnimalsPackage.name.Contains("Boss"))
            {
                mapHandler.MapPlayerTracker.CurrentAreaLevelIndex = mapHandler.Map.MapLevels.Count - 1;
            }
            else
            {
                mapHandler.MapPlayerTracker.CurrentAreaLevelIndex = 0;
            }
            SceneManager.LoadScene(GameScenesUtils.BATTLE_SCENE);
        }
    }
}
