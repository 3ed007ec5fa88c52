/*
 * Builds the starting dice pool for a daily run from seeded random draws. SetupDailyRun marks the
 * game controller as a daily run and resets the dice pool to its run-start contents. It then
 * removes a random number of dice and adds a random number drawn from the unlocked tier lists.
 * After that it sets up the random virtue pool and clears the daily flag again. Test is an editor
 * button that seeds Unity's random from a day count and then reseeds it from a value drawn with
 * that seed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using NaughtyAttributes;

namespace Astrea.DailyRun
{
    [CreateAssetMenu(fileName = "DailyRunHandler", menuName = "Data/DailyRunHandler", order = 0)]
    public class DailyRunHandler : ScriptableObject
    {
        [Header("Fixed Modifiers")]
        [SerializeField] private DG.DemiLib.IntRange amountOfDiceToRemoveFromDicePoolRange;
        [SerializeField] private DG.DemiLib.IntRange amountOfDiceToAddDicePoolRange;
        [SerializeField] private DiceTier[] diceTiersToAddToDicePool; 
        
        [Header("Assets")]
        [SerializeField] private PlayerRunData playerRunData;
        [SerializeField] private PlayerData playerData;
        [SerializeField] private CharactersList charactersList;
        [SerializeField] private PlayerDiceInventoryData dicePool;
        [SerializeField] private DicesRewardsListsList dicesRewardsListsList;
        [SerializeField] private GameController gameController;
        [SerializeField] private DiceRewardSettings diceRewardSettings;
        [SerializeField] private RunModifiers.RandomVirtuesPool randomVirtuesPool;
        
        [Button]
        void Test()
        {
            // The seed is the whole number of days between today's UTC date and a fixed start day,
            // so every run on the same UTC day gets the same seed.
            int newSeed = (int)(DateTimeOffset.UtcNow.Date - new DateTime(2024,4,4)).TotalDays;
            RandomUtilities.SetUnityEngineRandomInitStateSeed(newSeed);
            Debug.Log(newSeed);
            
            
            // The second seed is drawn from the day-seeded generator and replaces it, so it too is
            // the same for the whole day.
            int seed2 = RandomUtilities.RandomIntWithSeed(99999999);
            RandomUtilities.SetUnityEngineRandomInitStateSeed(seed2);
            Debug.Log(seed2);
        }

        [Button]
        public void SetupDailyRun()
        {
            
            // The daily-run flag is raised only around the dice pool and virtue setup and is
            // lowered right after.
            gameController.SetIsDailyRun(true);
            SetupDicePool();
            randomVirtuesPool.SetupVirtues();
            gameController.SetIsDailyRun(false);
        }

        [Button()]
        void SetupDicePool()
        {
            // Refreshes the unlocked per-tier dice lists that ChangeDiceFromDicePool reads when it
            // picks dice to add.
            dicesRewardsListsList.PopulateAnyAndCurrentCharacterUnlockedDiceTierDiceList(true);
            dicePool.OnResetToStartRunState(); // We need the default dice pool dice before removing
            ChangeDiceFromDicePool();
        }
        
        private void ChangeDiceFromDicePool()
        {
            // The upper argument is the configured max plus one; a range of 1..3 passes 1 and 4.
            int amountOfDicesToRemove = RandomUtilities.RandomIntWithSeed(amountOfDiceToRemoveFromDicePoolRange.min, amountOfDiceToRemoveFromDicePoolRange.max + 1);
            List<Dice> dicesToRemove = dicePool.GetAllDices().PickRandom(amountOfDicesToRemove, true);
            for (int i = 0; i < dicesToRemove.Count; i++)
            {
                dicePool.DecreaseDiceAmount(dicesToRemove[i], 1,true);
            }
  
            List<Dice> specificCharacterDices = new List<Dice>();
            List<Dice> anyCharacterDices = new List<Dice>();
            // The lists from every configured tier are concatenated into two candidate pools: one
            // of current-character dice and one of any-character dice.
            for (int i = 0; i < diceTiersToAddToDicePool.Length; i++)
            {
                specificCharacterDices.AddRange(dicesRewardsListsList.GetCurrentCharacterUnlockedDiceTierDiceList(diceTiersToAddToDicePool[i]).diceList.Duplicate());
                anyCharacterDices.AddRange(dicesRewardsListsList.GetAnyCharacterUnlockedDiceTierDiceList(diceTiersToAddToDicePool[i]).diceList.Duplicate());
            }
            
            int amountOfDicesToGive = RandomUtilities.RandomIntWithSeed(amountOfDiceToAddDicePoolRange.min, amountOfDiceToAddDicePoolRange.max + 1);
            List<Dice> dicesToGive = new List<Dice>();
            for (int i = 0; i < amountOfDicesToGive; i++)
            {
                // Each added die independently comes from the current-character pool with
                // SpecificCharDicePercentage chance, otherwise from the any-character pool.
                if (RandomUtilities.RandomChanceWithSeed(diceRewardSettings.SpecificCharDicePercentage))
                {
                    dicesToGive.Add(specificCharacterDices.PickRandom(true));    
                }
                else
                {
                    dicesToGive.Add(anyCharacterDices.PickRandom(true));    
                } 
            }
            for (int i = 0; i < dicesToGive.Count; i++)
            {
                dicePool.IncreaseDiceAmount(dicesToGive[i],1,true,true);
            }
        }
    }
}
