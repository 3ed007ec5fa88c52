using System;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    /// <summary>
    /// The pooled mist behind the selected planet. Initialize tints it for the character and
    /// leaves it transparent, since the selection screen fades it in.
    /// </summary>
    public class PlanetMist : MonoBehaviour
    {
        [Serializable]
        private class CharacterMistColor
        {
            public Character character;
            public Color color = Color.white;
        }

        [Header("Components")]
        [SerializeField] private Image mistImage;

        [Header("Colors")]
        [SerializeField] private CharacterMistColor[] characterMistColors = new CharacterMistColor[0];

        public Image MistImage => mistImage;

        public void Initialize(Character character)
        {
            Color color = mistImage.color;

            for (int i = 0; i < characterMistColors.Length; i++)
            {
                if (characterMistColors[i].character == character)
                {
                    color = characterMistColors[i].color;
                    break;
                }
            }

            // A reused mist may still hold the alpha of its last fade.
            color.a = 0f;
            mistImage.color = color;
        }
    }
}
