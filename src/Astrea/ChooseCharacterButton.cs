/*
 * Links one character button to the selection screen: Initialize stores the character and the
 * screen, and a press forwards that character to the screen's ChooseCharacterButtonPressed.
 */
using UnityEngine;

namespace Astrea
{
    public class ChooseCharacterButton : MonoBehaviour
    {
        private Character character = null;
        private CharacterSelectionScreen characterSelectionScreen = null;

        public void Initialize(Character character, CharacterSelectionScreen characterSelectionScreen)
        {
            this.character = character;
            this.characterSelectionScreen = characterSelectionScreen;
        }

        public void ChooseCharacterButtonPressed()
        {
            characterSelectionScreen.ChooseCharacterButtonPressed(character);
        }
    }
}
