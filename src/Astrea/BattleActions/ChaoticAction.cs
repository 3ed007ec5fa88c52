/*
 * Picks one random unlocked die, pooling the current character's dice with dice unlocked for any
 * character. When a fixed or external epic chance applies, a chance roll decides whether the pool
 * is only the epic tier or every tier but epic. Otherwise every unlocked die is eligible. Before
 * the pick, it removes dice in the configured random list and dice the reward system filters out.
 */
using NaughtyAttributes;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "ChaoticAction", menuName = "Data/Battle/Battle Actions/Austra/Chaotic Action")]
    public class ChaoticAction : BattleAction
    {
        [Header("Dice")]
        [SerializeField] private RandomDicesList randomDicesList;
        [SerializeField] protected DicesRewardsListsList dicesRewardsListsList;
        [SerializeField] private bool useFixedStartingEpicPercentage;
        [SerializeField, ShowIf("useFixedStartingEpicPercentage")] private int startingEpicPercentage;

        #region Getters / Setters

        public int StartingEpicPercentage { get => startingEpicPercentage; }

        /// <summary>
        /// An external percentage of -1, the default, means the caller supplies no chance of its
        /// own.
        /// </summary>
        public Dice GetRandomDice(int startingEpicPercentageExternal = -1)
        {
            System.Collections.Generic.List<Dice> diceList = new();
            // An external value of 0 passes this test. GetEpicChanceAmount then falls back to the
            // inspector percentage, even when the fixed flag is off.
            if (useFixedStartingEpicPercentage || startingEpicPercentageExternal >= 0)
            {
                DiceTier diceTierToExclude = ReferenceSingleton<AssetsReference>.Instance.EpicDiceTier;
                // A successful roll limits the pool to the epic tier; a failed roll keeps every
                // unlocked die except that tier.
                if (CheckIfEpic(startingEpicPercentageExternal))
                {
                    diceList = dicesRewardsListsList.GetCurrentCharacterUnlockedDiceTierDiceList(diceTierToExclude).diceList.Duplicate();
                    diceList.AddRange(dicesRewardsListsList.GetAnyCharacterUnlockedDiceTierDiceList(diceTierToExclude).diceList.Duplicate());
                }
                else
                {
                    diceList = dicesRewardsListsList.GetAllUnlockedDiceButTierCurrentCharacter(diceTierToExclude).Duplicate();
                    diceList.AddRange(dicesRewardsListsList.GetAllUnlockedDiceButTierAnyCharacter(diceTierToExclude).Duplicate());
                }
            }
            else
            {
                diceList = dicesRewardsListsList.GetAllUnlockedDiceCurrentCharacter();
                diceList.AddRange(dicesRewardsListsList.GetAllUnlockedDiceAnyCharacter());
            }


            // Drops any candidate already present in randomDicesList before the reward filter and
            // the pick.
            diceList.RemoveAll((Dice die) => { return randomDicesList.dice.Contains(die); });
            ReferenceSingleton<AssetsReference>.Instance.DiceReward.RemoveAustraAndChapterMutedDiceFromList(diceList);
            return diceList.PickRandom(false);
        }

        /// <summary>
        /// Returns the chance that the roll in CheckIfEpic uses.
        /// </summary>
        public int GetEpicChanceAmount(int startingEpicPercentageExternal)
        {
            // Values of 0 or below use the inspector percentage. For example, -1 and 0 both give
            // startingEpicPercentage, while 35 gives 35.
            if (startingEpicPercentageExternal <= 0) 
            {
                return startingEpicPercentage;
            }
            else
            {
                return startingEpicPercentageExternal;
            }
        }

        private bool CheckIfEpic(int startingEpicPercentageExternal)
        {
            if (RandomUtilities.RandomChance(GetEpicChanceAmount(startingEpicPercentageExternal)))
            {
                return true;
            }
            return false;
        }

        #endregion
    }
}
