/*
 * Drives one character's slot on the selection screen. Initialize passes the serialized character
 * and the screen to the choose button, then shows the locked or unlocked visuals according to that
 * character's progression.
 */
using UnityEngine;

namespace Astrea
{
    public class CharacterAvatarSlot : MonoBehaviour
    {
        [Header("Character")]
        [SerializeField] private Character character;
        [Header("Components")]
        [SerializeField] private GameObject lockedCharacterGameObject;
        [SerializeField] private GameObject unlockedCharacterGameObject;
        [SerializeField] private ChooseCharacterButton chooseCharacterButton;

        public void Initialize(CharacterSelectionScreen characterSelectionScreen)
        {
            chooseCharacterButton.Initialize(character, characterSelectionScreen);
            InitializeCharacterUnlocked(character.CharacterProgression.CharacterUnlocked);
        }

        /// <summary>
        /// Exactly one of the two objects ends up active. True shows the unlocked object and hides
        /// the locked one, and false does the reverse.
        /// </summary>
        public void InitializeCharacterUnlocked(bool value)
        {
            lockedCharacterGameObject.SetActive(!value);
            unlockedCharacterGameObject.SetActive(value);
        }
    }
}
