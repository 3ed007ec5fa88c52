/*
 * Fills localized name and description templates with a configured character: the name gets the
 * character's race name and the description gets the character name. The save key also includes
 * the character, so each character has its own unlock state for the same achievement.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "CharacterAchievementDataCustomDescription", menuName = "Data/Achievements/CharacterAchievementDataCustomDescription")]
    public class CharacterAchievementDataCustomDescription : AchievementDataCustomDescription
    {
        [SerializeField] Character character;

        public override string GetName(string idName)
        {
            return string.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(idName), character.LocalizedCharacterRaceName);
            
        }

        public override string GetDescription(string idDescription)
        {
            return string.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(idDescription), character.LocalizedCharacterName);
        }

        public override string GetSaveKey(string idName)
        {
            // No separator is added, so an idName of "Win" with a character asset named "Mage"
            // gives "WinMage".
            return idName + character.name;
        }
    }
}
