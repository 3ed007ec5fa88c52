/*
 * Builds the description for a difficulty level button. Outside a battle scene it starts with an
 * unlocked-amount line, then adds one dash line for each level from 1 up to the current
 * character's current level. After tinting, the level info text is inserted after that first line,
 * or at the start in battle. The effects and tags come straight from the DifficultyLevel asset.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Data used to populate the descriptions of the character description page difficulty levels.
    /// </summary>
    [CreateAssetMenu(fileName = "DifficultyLevelDescriptionData", menuName = "Data/UIDescriptionData/DifficultyLevelDescriptionData", order = 0)]
    public class DifficultyLevelDescriptionData : ButtonDescriptionData
    {
        [SerializeField] private DifficultyLevel difficultyLevel = null;
        [SerializeField] private PlayerData playerData = null;

        protected override string GetLocalizedDescription()
        {
            var difficultyLevelsString = "";

            if (!GameScenesUtils.IsBattleScene()) // in battle this is already shown on the show description panel effect for the anomaly level
            {
                difficultyLevelsString += difficultyLevel.GetUnlockedAmountLocalized(0) + "\n";
            }

            // The asset's AnomalyLevel flag picks which current level is listed: the anomaly level
            // or the Astrea level of the current character.
            var featuredAnomalyLevel = difficultyLevel.AnomalyLevel ? playerData.CurrentCharacterCurrentAnomalyLevel : playerData.CurrentCharacterCurrentAstreaLevel;

            // Levels from 1 up to and including the current level are listed. For example, a
            // current level of 3 adds lines for levels 1, 2 and 3, and 0 adds none.
            for (int i = 1; i < featuredAnomalyLevel + 1; i++)
            {
                difficultyLevelsString += "- " + difficultyLevel.GetLocalizedDifficultyLevelDescription(i) + "\n";
            }

            return difficultyLevelsString;
        }

        public override string GetAfterTintingLocalizedDescription(string description)
        {
            var difficultyLevelInfoDescription = difficultyLevel.GetDifficultyLevelInfoDescription() + "\n";

            if (!GameScenesUtils.IsBattleScene())
            {
                // Outside battle the info text goes right after the first line, the
                // unlocked-amount line. If the description has no newline, IndexOf returns -1 and
                // the insert lands at index 0.
                description = description.Insert(description.IndexOf('\n') + 1, difficultyLevelInfoDescription);
            }
            else
            {
                description = description.Insert(0, difficultyLevelInfoDescription);
            }

            return description;
        }

        public override Effect[] GetEffects()
        {
            // The effects list holds the every-X-turns effects first, followed by the effects for
            // tags.
            List<Effect> toReturn = difficultyLevel.GetDifficultyLevelEveryXTurnsEffects();

            toReturn.AddRange(difficultyLevel.GetDifficultyLevelEffectsForTags());

            return toReturn.ToArray();
        }

        public override Tag[] GetTags()
        {
            return difficultyLevel.GetDifficultyLevelTagsForTags().ToArray();
        }
    }
}
