/*
 * A Dice asset with player-side data: an owning character, reward and tutorial flags, chapter
 * numbers, a compendium state and a mod mute flag. The discovery and lock code reads and sets the
 * compendium state.
 */
using System;
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "Player Dice", menuName = "Data/Battle/Dice System/Player Dice")]
    public class PlayerDice : Dice
    {
        [Header("Player Dice Data")]
        public Character Character;
        public bool CantBePickedAsReward;
        
        [SerializeField] private CompendiumItemState compendiumItemState;
        public CompendiumItemState CompendiumItemState => compendiumItemState;
        public void SetCompendiumItemState(CompendiumItemState compendiumItemState)
        {
            this.compendiumItemState = compendiumItemState;
        }

        public List<int> ChapterMute = new List<int>();
        
        public bool Tutorial;

        /// <summary>
        /// Because it is NonSerialized, this flag is not stored with the asset and starts false
        /// again when the asset is reloaded. ShowNonSerializedField still shows it in the
        /// inspector. Normal-run pools drop any die with this flag set.
        /// </summary>
        [NonSerialized] [ShowNonSerializedField]
        public bool MuteForMod = false;

        /// <summary>
        /// The text is built by LocalizationManager from the ChapterMute numbers.
        /// </summary>
        public string GetChapterAppearanceText()
        {
            return ReferenceSingleton<LocalizationManager>.Instance.GetChapterAppearanceText(ChapterMute);
        }
    }
}
