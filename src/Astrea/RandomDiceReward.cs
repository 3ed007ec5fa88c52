/*
 * A reward that gives diceAmount random dice. It seeds Unity's random generator from the map
 * handler's seed. It then builds a pool of the current character's unlocked dice followed by those
 * of any character, filtered by tier through the epic flags, and removes dice through
 * RemoveAustraAndChapterMutedDiceFromList. Finally it draws diceAmount times from the pool, marks
 * the picks as discovered, lets run modifiers change them and plays the gain animation with
 * playerAllDice.
 */
using System.Collections.Generic;
using Pririria;
using GalreNia;
using NaughtyAttributes;
using UnityEngine;
using Astrea.RunModifiers;

namespace Astrea
{
    [CreateAssetMenu(fileName = "RandomDiceReward", menuName = "Data/Rewards/RandomDiceReward", order = 0)]
    public class RandomDiceReward : Reward
    {
        [Header("Dice Rewards")]
        [SerializeField]
        private PlayerData playerData;

        [SerializeField]
        private DicesRewardsListsList dicesRewardsListsList;

        [SerializeField]
        private PlayerDiceInventoryData diceBag;

        [SerializeField]
        private PlayerDiceInventoryData playerAllDice;
        
        [SerializeField] 
        private int diceAmount;

        [Header("Epic Dice")]
        [SerializeField]
        private bool noEpicDice;
        
        [SerializeField]
        private bool onlyEpicDice;
        
        [SerializeField, ShowIf(nameof(epic))]
        private DiceTier epicTier;

        [Header("Gain Dice Animation")]
        [SerializeField]
        private GainDiceAnimation gainDiceAnimation;

        [Header("Map Handler")]
        [SerializeField]
        private MapHandler mapHandler;

        /// <summary>
        /// epicTier is needed, and shown in the inspector, only when one of the two epic flags is
        /// set.
        /// </summary>
        private bool epic => noEpicDice || onlyEpicDice;
        
        /// <summary>
        /// This overwrites the serialized diceAmount on the asset before granting, so the new
        /// amount also applies to later GetReward calls.
        /// </summary>
        public void GetRewardAmount(int amount)
        {
            diceAmount = amount;
            GetReward();
        }
        
        public override void GetReward()
        {
            // Seeding from the map handler makes the picks repeat whenever the same seed value is
            // returned.
            RandomUtilities.SetUnityEngineRandomInitStateSeed(mapHandler.GetSeedWithCurrentMapPlayerTracker());
            
            List<Dice> allDiceToGet = new List<Dice>();
            List<Dice> allDiceWithoutCurrentCharacter = new List<Dice>();
            List<Dice> rawCurrentCharacterDice = new List<Dice>();
            // noEpicDice takes precedence and excludes epicTier. onlyEpicDice uses only epicTier's
            // lists. With neither flag set, every unlocked dice is eligible.
            if (noEpicDice)
            {
                allDiceWithoutCurrentCharacter = dicesRewardsListsList.GetAllUnlockedDiceButTierAnyCharacter(epicTier).Duplicate<Dice>();
                rawCurrentCharacterDice = dicesRewardsListsList.GetAllUnlockedDiceButTierCurrentCharacter(epicTier).Duplicate<Dice>();
            }
            else if (onlyEpicDice)
            {
                allDiceWithoutCurrentCharacter = dicesRewardsListsList.GetAnyCharacterUnlockedDiceTierDiceList(epicTier).diceList.Duplicate<Dice>();
                rawCurrentCharacterDice = dicesRewardsListsList.GetCurrentCharacterUnlockedDiceTierDiceList(epicTier).diceList.Duplicate<Dice>();
            }
            else 
            {
                allDiceWithoutCurrentCharacter = dicesRewardsListsList.GetAllUnlockedDiceAnyCharacter().Duplicate<Dice>();
                rawCurrentCharacterDice = dicesRewardsListsList.GetAllUnlockedDiceCurrentCharacter().Duplicate<Dice>();
            }
            
            // The current character's dice come first in the combined list, followed by those of
            // any character.
            allDiceToGet.AddRange(rawCurrentCharacterDice);
            allDiceToGet.AddRange(allDiceWithoutCurrentCharacter);

            AssetsReference.Instance.DiceReward.RemoveAustraAndChapterMutedDiceFromList(allDiceToGet);
            List<Dice> diceToGet = new List<Dice>();

            // A diceAmount of zero or less gives an empty list.
            for (int i = 0; i < diceAmount; i++)
            {
                diceToGet.Add(allDiceToGet.PickRandom(true));
            }

            dicesRewardsListsList.DiceDiscovered(diceToGet);
            // Discovery is recorded for the picked dice before run modifiers may replace them.
            diceToGet = RunModifiersManager.Instance.GetModifiedDiceRunModifier(diceToGet);
            CoroutineHandler.Instance.Run(gainDiceAnimation.GetRewards(diceToGet, playerAllDice));
        }
    }
}
