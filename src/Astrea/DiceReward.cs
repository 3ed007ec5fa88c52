using System.Collections.Generic;
using Astrea.RunModifiers;
using GalreNia.Events;
using GalreNia.Variables;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Chest reward: rolls one die per configured tier, seeded from the map position, and opens the
    /// dice reward panel so the player picks one of them.
    /// </summary>
    [CreateAssetMenu(fileName = "DiceReward", menuName = "Data/Rewards/DiceReward", order = 0)]
    public class DiceReward : Reward
    {
        [Header("Dice Reward")]
        [SerializeField] private DicesRewardsListsList dicesRewardsListsList;
        [SerializeField] private DiceRewardSettings diceRewardSettings;
        [SerializeField] private DiceTier[] diceRewardTiers = new DiceTier[0];
        [SerializeField] private MapHandler mapHandler;
        [SerializeField] private PlayerData playerData;

        [Header("Muted Dice")]
        [SerializeField] private Character austraCharacter;

        [Header("Dice Reward Panel")]
        [SerializeField] private GameObject diceRewardPanelPrefab;
        [SerializeField] private GameObjectReference diceRewardPanelReference;
        [SerializeField] private ListDiceEvent OnDiceRewardsGenerated;

        public override void GetReward()
        {
            // Seeded from the map position and reward counter, so reopening the same chest offers
            // the same dice.
            RandomUtilities.SetUnityEngineRandomInitStateSeed(mapHandler.GetSeedWithCurrentMapPlayerTrackerAndCurrentClearingRewardCount());

            List<Dice> diceRewards = GetDiceRewards();

            // The compendium records the rolled dice before run modifiers change them.
            dicesRewardsListsList.DiceDiscovered(diceRewards, false);
            diceRewards = RunModifiersManager.Instance.GetModifiedDiceRunModifier(diceRewards);

            if (diceRewardPanelReference.value == null)
            {
                diceRewardPanelReference.value = Instantiate(diceRewardPanelPrefab);
                diceRewardPanelReference.value.GetComponent<Canvas>().worldCamera = Camera.main;
            }

            OnDiceRewardsGenerated.Raise(diceRewards);
        }

        /// <summary>
        /// One die per tier. Each roll first chooses between the current character's dice and the
        /// dice of any character, and falls back to the other list when the chosen one is empty.
        /// A die is never offered twice in the same chest.
        /// </summary>
        public List<Dice> GetDiceRewards()
        {
            List<Dice> diceRewards = new List<Dice>();

            for (int i = 0; i < diceRewardTiers.Length; i++)
            {
                List<Dice> currentCharacterDice = dicesRewardsListsList.GetCurrentCharacterUnlockedDiceTierDiceList(diceRewardTiers[i]).diceList.Duplicate();
                List<Dice> anyCharacterDice = dicesRewardsListsList.GetAnyCharacterUnlockedDiceTierDiceList(diceRewardTiers[i]).diceList.Duplicate();

                RemoveAustraAndChapterMutedDiceFromList(currentCharacterDice);
                RemoveAustraAndChapterMutedDiceFromList(anyCharacterDice);
                currentCharacterDice.RemoveAll(dice => diceRewards.Contains(dice));
                anyCharacterDice.RemoveAll(dice => diceRewards.Contains(dice));

                List<Dice> diceToPickFrom = RandomUtilities.RandomChanceWithSeed(diceRewardSettings.SpecificCharDicePercentage) ? currentCharacterDice : anyCharacterDice;

                if (diceToPickFrom.Count == 0)
                {
                    diceToPickFrom = diceToPickFrom == currentCharacterDice ? anyCharacterDice : currentCharacterDice;
                }

                if (diceToPickFrom.Count > 0)
                {
                    diceRewards.Add(diceToPickFrom.PickRandom());
                }
            }

            return diceRewards;
        }

        /// <summary>
        /// Removes in place the dice that must not be offered now: Austra's own dice when another
        /// character is played, and dice muted in the current chapter (ChapterMute holds one-based
        /// chapter numbers, so area index 0 is chapter 1).
        /// </summary>
        public void RemoveAustraAndChapterMutedDiceFromList(List<Dice> diceList)
        {
            int currentChapter = mapHandler.CurrentAreaIndex + 1;

            diceList.RemoveAll(dice =>
            {
                PlayerDice playerDice = dice as PlayerDice;
                if (playerDice == null)
                {
                    return false;
                }

                if (austraCharacter != null && playerDice.Character == austraCharacter && playerData.CurrentCharacter != austraCharacter)
                {
                    return true;
                }

                return playerDice.ChapterMute.Contains(currentChapter);
            });
        }
    }
}
