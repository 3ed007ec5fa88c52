using System;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// The pooled planet of the character selection screen. The root turns along the arc while
    /// the pivot turns the other way, so the planet keeps upright; Initialize shows the planet of
    /// the chosen character.
    /// </summary>
    public class PlanetCharSelectionScreen : MonoBehaviour
    {
        [Serializable]
        private class CharacterPlanet
        {
            public Character character;
            public GameObject planet;
        }

        [Header("Components")]
        [SerializeField] private RectTransform planetPivotRectTransform;

        [Header("Planets")]
        [SerializeField] private CharacterPlanet[] characterPlanets = new CharacterPlanet[0];

        public RectTransform PlanetPivotRectTransform => planetPivotRectTransform;

        /// <summary>
        /// Only the chosen character's planet stays active; the pooled object is reused for every
        /// character.
        /// </summary>
        public void Initialize(Character character)
        {
            for (int i = 0; i < characterPlanets.Length; i++)
            {
                if (characterPlanets[i].planet != null)
                {
                    characterPlanets[i].planet.SetActive(characterPlanets[i].character == character);
                }
            }
        }
    }
}
