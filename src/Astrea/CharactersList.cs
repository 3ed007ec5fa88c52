using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Every character, in the order the game lists them.
    /// </summary>
    [CreateAssetMenu(fileName = "CharactersList", menuName = "Data/Characters/Characters List")]
    public class CharactersList : ScriptableObject
    {
        public Character[] charactersList = new Character[0];

        /// <summary>
        /// Found by the asset's name (as saved) or by CharacterName; null when none matches.
        /// </summary>
        public Character GetCharacter(string characterName)
        {
            for (int i = 0; i < charactersList.Length; i++)
            {
                if (charactersList[i].name == characterName || charactersList[i].CharacterName == characterName)
                {
                    return charactersList[i];
                }
            }

            Debug.LogWarning("Character: " + characterName + " not found");
            return null;
        }
    }
}
