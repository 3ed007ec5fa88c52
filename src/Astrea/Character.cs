using System;
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// A playable character: its name and texts, its starting hearts, dice, virtues, blessings and
    /// sentinels, its look, and its levels. The level comes from the XP saved in its progression,
    /// and each level unlocks blessings and dice that stay locked until it is reached.
    /// </summary>
    [CreateAssetMenu(fileName = "Character", menuName = "Data/Characters/Character")]
    public class Character : ScriptableObject
    {
        /// <summary>
        /// Localization keys are the character name followed by these suffixes.
        /// </summary>
        private const string nameSuffix = "_N";
        private const string raceNameSuffix = "_Race";
        private const string titleSuffix = "_Title";
        private const string professionSuffix = "_Profession";
        private const string astrariumSuffix = "_Astrarium";
        private const string planetNameSuffix = "_Planet";
        private const string loreSuffix = "_Lore";

        [Header("Character")]
        public string CharacterName;
        /// <summary>
        /// Marks the entry that stands for no character (the neutral one): it has no progression,
        /// no save and no level.
        /// </summary>
        public bool CharacterEnum;
        [Range(1, 3)] public int Complexity = 1;

        [Header("Progression")]
        public CharacterProgression CharacterProgression;
        [SerializeField] private CharacterLevel[] characterLevels = new CharacterLevel[0];
        [SerializeField] private int startingStarBlessingAndDiceUnlockLevel = 1;

        [Header("Achievements")]
        public CharacterAchievement CharacterAchievement;

        [Header("Starting Run")]
        public int StartingHearts = 3;
        public int DefaultDrawDiceAmount = 5;
        public int StartingCompanionsAmount = 2;
        public StartingEffect[] StartingEffects = new StartingEffect[0];
        public CharacterDice CharacterDice;
        public CharacterRunes CharacterRunes;
        public CharacterOmens CharacterOmens;
        public CharacterCompanions CharacterCompanions;

        [Header("Starting Prefab")]
        public bool EnableStartingPrefab;
        [ShowIf(nameof(EnableStartingPrefab))] public GameObject StartingPrefab;

        [Header("Animation")]
        public AnimationData AnimationData;
        public CharacterSFXData CharacterSFXData;

        [Header("Units Misc Data")]
        public bool EnableUnitsMiscData;
        [ShowIf(nameof(EnableUnitsMiscData))] public UnitsMiscData UnitsMiscData;

        [Header("Joystick")]
        public bool EnableUnitDetailJoystickInput;
        [ShowIf(nameof(EnableUnitDetailJoystickInput))] public UnitDetailJoystickInput UnitDetailJoystickInput;

        [Header("Avatar")]
        public Sprite AvatarSprite;

        [Header("Clan Icon")]
        public Sprite ClanIconSprite;
        public Sprite ClanIconAstreaDefeatedSprite;
        public Sprite ClanIconAstreaDefeatedGlowSprite;
        public Sprite ClanIconAstreaHeartReachedSprite;
        public Sprite ClanIconAstreaHeartReachedGlowSprite;
        public Vector2 ClanIconGlowSpritePosition;
        public Vector2 ClanIconGlowSpritePositionCharSelectScreen;
        public float ClanIconGlowSpriteSize = 1f;

        [Header("Character Selection Screen")]
        public Vector2 SpinePositionOffset;
        public Vector3 SpineFinalScale = Vector3.one;
        public bool EnableCharSelectionAstrariumPrefab;
        [ShowIf(nameof(EnableCharSelectionAstrariumPrefab))] public GameObject CharSelectionAstrariumPrefab;

        [Header("Astrarium Sprite")]
        public bool EnableSprite;
        [ShowIf(nameof(EnableSprite))] public Sprite AstrariumSprite;
        [ShowIf(nameof(EnableSprite))] public Vector3 AstrariumSpritePositionAdjustment;

        [Header("Dialogue Box")]
        public bool EnableDialogueBoxPositionAdjustment;
        [ShowIf(nameof(EnableDialogueBoxPositionAdjustment))] public Vector2 DialogueBoxPositionAdjustment;
        public bool EnableDialogueBoxPositionAdjustmentTransform;
        [ShowIf(nameof(EnableDialogueBoxPositionAdjustmentTransform))] public Vector3 DialogueBoxPositionAdjustmentTransform;

        #region Localization
        public string LocalizedCharacterName => GetLocalizedString(nameSuffix);
        public string LocalizedCharacterRaceName => GetLocalizedString(raceNameSuffix);
        public string LocalizedTitle => GetLocalizedString(titleSuffix);
        public string LocalizedProfession => GetLocalizedString(professionSuffix);
        public string LocalizedAstrarium => GetLocalizedString(astrariumSuffix);
        public string LocalizedCharacterPlanetName => GetLocalizedString(planetNameSuffix);
        public string LocalizedLore => GetLocalizedString(loreSuffix);

        private string GetLocalizedString(string suffix)
        {
            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(CharacterName + suffix);
        }
        #endregion

        private void OnEnable()
        {
            if (CharacterProgression != null) CharacterProgression.Character = this;
        }

        #region Levels
        /// <summary>
        /// The highest level the saved XP reaches. Each level needs its own XP on top of the
        /// previous ones; for example with 100 and 200, 250 XP is level 1 with 150 XP into it.
        /// </summary>
        public int GetCharacterLevel()
        {
            int remainingXP = CharacterProgression.CharacterXP;
            int level = 0;
            while (level < characterLevels.Length && remainingXP >= characterLevels[level].XPToNextLevel)
            {
                remainingXP -= characterLevels[level].XPToNextLevel;
                level++;
            }
            return level;
        }

        /// <summary>
        /// The XP gathered inside the given level.
        /// </summary>
        public int GetCharacterCurrentLevelXP(int characterLevel)
        {
            int currentLevelXP = CharacterProgression.CharacterXP;
            for (int i = 0; i < characterLevel && i < characterLevels.Length; i++)
            {
                currentLevelXP -= characterLevels[i].XPToNextLevel;
            }
            return currentLevelXP;
        }

        /// <summary>
        /// The XP the given level needs to reach the next one; 0 on the last level.
        /// </summary>
        public int GetCharacterNextLevelXP(int characterLevel)
        {
            return characterLevel < characterLevels.Length ? characterLevels[characterLevel].XPToNextLevel : 0;
        }

        public bool IsStartingStarBlessingAndDiceUnlocked()
        {
            return GetCharacterLevel() >= startingStarBlessingAndDiceUnlockLevel;
        }

        /// <summary>
        /// Blessings unlocked by the levels not reached yet.
        /// </summary>
        public List<OmenData> GetLockedOmenDatas()
        {
            List<OmenData> lockedOmenDatas = new List<OmenData>();
            for (int level = GetCharacterLevel() + 1; level <= characterLevels.Length; level++)
            {
                lockedOmenDatas.AddRange(characterLevels[level - 1].UnlockedOmenDatas);
            }
            return lockedOmenDatas;
        }

        /// <summary>
        /// Dice, found by their first face, unlocked by the levels not reached yet.
        /// </summary>
        public List<DiceFace> GetLockedDiceFaces()
        {
            List<DiceFace> lockedDiceFaces = new List<DiceFace>();
            for (int level = GetCharacterLevel() + 1; level <= characterLevels.Length; level++)
            {
                lockedDiceFaces.AddRange(characterLevels[level - 1].UnlockedDiceFaces);
            }
            return lockedDiceFaces;
        }

        /// <summary>
        /// Dice, found by name, unlocked by the levels not reached yet.
        /// </summary>
        public List<string> GetLockedDiceNames()
        {
            List<string> lockedDiceNames = new List<string>();
            for (int level = GetCharacterLevel() + 1; level <= characterLevels.Length; level++)
            {
                lockedDiceNames.AddRange(characterLevels[level - 1].UnlockedDiceNames);
            }
            return lockedDiceNames;
        }
        #endregion

        /// <summary>
        /// One step of the character's levels: the XP it takes to reach the next level, and what
        /// reaching that next level unlocks.
        /// </summary>
        [Serializable]
        public class CharacterLevel
        {
            public int XPToNextLevel;
            public List<OmenData> UnlockedOmenDatas = new List<OmenData>();
            public List<DiceFace> UnlockedDiceFaces = new List<DiceFace>();
            public List<string> UnlockedDiceNames = new List<string>();
        }
    }
}
