/*
 * Displays another statistic's value for the character who holds the highest or lowest saved value
 * of it, among the entries of a characters list. GetValue loads the wrapped statistic for each
 * eligible character and compares Count or Timer values. It then reloads the winner's entry and
 * returns that statistic's own formatted text, so the wrapped statistic's hiding and formatting
 * apply too. It stores nothing itself.
 */
using Astrea;
using UnityEngine;

namespace GalreNia
{
    /// <summary>
    /// Search the highest or lowest StatisticsData among all playable characters.
    /// </summary>
    [CreateAssetMenuAttribute(fileName = "HighestOrLowerstAmongCharacterStatistics", menuName = "Data/Statistics/StatisticsData/HighestOrLowerstAmongCharacterStatistics")]
    public class HighestOrLowerstAmongCharacterStatistics : StatisticsData
    {
        [Header("Highest Or Lowerst Among Character Statistics")]
        [SerializeField] private bool getTheHighest;
        [SerializeField] private StatisticsData statisticsDataToGetTheHighestOrLowest;
        [SerializeField] private CharactersList charactersList;

        public override string GetValue()
        {
            if (IsHidden() == true)
                return "";

            Character characterToReturn = null;
            // Highest starts from 0, so negative values never win; lowest starts from 1e+10 as a
            // ceiling.
            float value = 0;

            if (getTheHighest == false)
            {
                // To get lowest
                value = 1e+10f;
            }

            for (int i = 0; i < charactersList.charactersList.Length; i++)
            {
                var currentCharacter = charactersList.charactersList[i];

                // Ignore Default Character
                if (currentCharacter.CharacterEnum == false)
                {
                    statisticsDataToGetTheHighestOrLowest.LoadStatisticsData(currentCharacter.CharacterName);

                    if(statisticsDataToGetTheHighestOrLowest is CountStatistics)
                    {
                        // In lowest mode zeros are skipped, so values 0, 5, 2 select the character
                        // with 2.
                        var checkValue = (statisticsDataToGetTheHighestOrLowest as CountStatistics).data.value;

                        // Get the highest
                        if (getTheHighest == true)
                        {
                            // With >=, a tie goes to the later character, and 0 still wins when
                            // every value is 0; counts 3, 7, 7 select the third character.
                            if (checkValue >= value)
                            {
                                value = checkValue;
                                characterToReturn = currentCharacter;
                            }
                        }
                        else
                        {
                            // Get the lowest and not the 0 ones
                            if (checkValue != 0 && checkValue <= value)
                            {
                                value = checkValue;
                                characterToReturn = currentCharacter;
                            }
                        }
                    }
                    else if (statisticsDataToGetTheHighestOrLowest is TimerStatistics)
                    {
                        var checkValue = (statisticsDataToGetTheHighestOrLowest as TimerStatistics).data.value;

                        // Get the highest
                        if (getTheHighest == true)
                        {
                            if (checkValue >= value)
                            {
                                value = checkValue;
                                characterToReturn = currentCharacter;
                            }
                        }
                        else
                        {
                            // Get the lowest and ignore the 0 ones
                            if (checkValue != 0 && checkValue <= value)
                            {
                                value = checkValue;
                                characterToReturn = currentCharacter;
                            }
                        }
                    }
                }
            }

            // Reached when no character qualified, for example in lowest mode with all zeros, or
            // when the wrapped statistic is neither Count nor Timer; the first list entry is then
            // shown.
            if (characterToReturn == null)
                characterToReturn = charactersList.charactersList.First();

            // Leaves the wrapped statistic's data loaded with this character's entry after the
            // call.
            statisticsDataToGetTheHighestOrLowest.LoadStatisticsData(characterToReturn.CharacterName);

            return statisticsDataToGetTheHighestOrLowest.GetValue();
        }

        /// <summary>
        /// Nothing of its own is saved, so loading or clearing this asset has no effect.
        /// </summary>
        protected override void SerializeValue() {}

        protected override void DeserializeValue() {}

        public override void Clear() {}
    }
}
