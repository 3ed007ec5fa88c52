/*
 * Configures one enemy: its name key, animation, optional misc data, sounds, corruption-source
 * flags, starting and over-corruption values, starting effects, dice, minions and joystick input.
 * Inspector attributes show some fields only when CorruptionSource or EnableUnitsMiscData is set.
 * The getters pick a value from a per-level list by index and fall back to the last entry when the
 * index runs past the end. Minion pairs an enemy data asset with an amount.
 */
using System.Collections.Generic;
using UnityEngine;
using NaughtyAttributes;

namespace Astrea
{
    [CreateAssetMenu(fileName = "Corrupted Animal Data", menuName = "Data/Battle/Corrupted Animals/Corrupted Animal Data")]
    public class CorruptedAnimalData : ScriptableObject
    {
        #region Fields
        #region Name
        [Header("Corrupted Animal Name")]
        public string CorruptedAnimalName;
        #endregion

        #region Animation
        [Header("Animation")]
        public AnimationData AnimationData;
        #endregion

        #region Units Misc Data
        [Header("Units Misc Data")]
        public bool EnableUnitsMiscData;
        [ShowIf(nameof(EnableUnitsMiscData))]
        public UnitsMiscData UnitsMiscData;
        #endregion

        // ========== [Sound Effects] ========== //

        [Header("SFX")]
        [SerializeField] public EnemySFXData EnemySFXData;


        /// <summary>
        /// Switches GetStartingCorruption from a lookup by difficulty index to a lookup by area
        /// index.
        /// </summary>
        public bool EventHealth = false;

        #region Corruption Source
        [Header("Corruption Source")]
        [HorizontalLine(2, EColor.Black)] 
        public bool CorruptionSource = false;
        public bool IgnoreCorruptionSourcePositioning = false;
        [ShowIf(nameof(CorruptionSource))]
        public bool CorruptionSourceWithMinion = false;
        public bool Minion = false;
        public bool AlwaysSpawnInTheMiddle = false;
        #endregion
        #region Editor Warning
        /// <summary>
        /// Hidden from the inspector.
        /// </summary>
        [HideInInspector()] public bool MissingSomething;
        #endregion

        #region Corruption
        
        [Header("Corruption")]
        [HorizontalLine(2, EColor.Black)]
        public List<RangedInt> StartingCorruptionList = new List<RangedInt>();

        [Header("Over Corruption")]
        public List<int> MaxOverCorruptionList = new List<int>();

        public List<OverCorruptionAction> OverCorruptionActionList = new List<OverCorruptionAction>();
        #endregion

        [Header("Starting Effects")]
        public List<StartingEffectsList> StartingEffectsList = new List<StartingEffectsList>();

        #region Dice
        [Header("Dice")]
        [HorizontalLine(2, EColor.Black)]
        public List<Dice> DiceList = new List<Dice>();
        #endregion

        [ShowIf(nameof(CorruptionSource))]
        public List<Minion> Minions = new List<Minion>();


        [Header("Joystick")]
        [HorizontalLine(2, EColor.Black)]
        [SerializeField] public UnitDetailJoystickInput unitDetailJoystickInput = null;


        #endregion


        #region Properties
        public bool IgnoreAnomalyLevelStartingCorruptionModifier
        {
            get
            {
                // True when there is more than one starting value and the values are not area
                // based. Two entries with EventHealth false give true; a single entry gives false.
                return StartingCorruptionList.Count > 1 && EventHealth == false;
            }
        }
        #endregion

        #region Methods
        public string GetLocalizedName()
        {
            // Looks up the name with a key made of CorruptedAnimalName followed by the suffix _N.
            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(CorruptedAnimalName + "_N");
        }

        /// <summary>
        /// Indexes StartingCorruptionList by currentAreaIndex when EventHealth is set, and by the
        /// difficulty index otherwise. An index at or past the count falls back to the last entry,
        /// so with three entries an index of 5 yields entry 2.
        /// </summary>
        public RangedInt GetStartingCorruption(int currentDifficultyLevelModifyEnemiesHighestIndex, int currentAreaIndex)
        {
            RangedInt StartingCorruption = new RangedInt();
            if (EventHealth)
            {
                if(StartingCorruptionList.Count > currentAreaIndex)
                {
                    StartingCorruption = StartingCorruptionList[currentAreaIndex];
                }
                else
                {
                    StartingCorruption = StartingCorruptionList.Last();
                }
            }
            else
            {
                if (StartingCorruptionList.Count > currentDifficultyLevelModifyEnemiesHighestIndex)
                {
                    StartingCorruption = StartingCorruptionList[currentDifficultyLevelModifyEnemiesHighestIndex];
                }
                else
                {
                    StartingCorruption = StartingCorruptionList.Last();
                }
            }

            return StartingCorruption;
        }

        /// <summary>
        /// Uses the same lookup as the difficulty branch above and is never indexed by area. With
        /// two entries, index 1 gives entry 1 and index 4 gives the last entry.
        /// </summary>
        public int GetMaxOverCorruption(int currentDifficultyLevelModifyEnemiesHighestIndex)
        {
            int MaxOverCorruption = 0;
            if (MaxOverCorruptionList.Count > currentDifficultyLevelModifyEnemiesHighestIndex)
            {
                MaxOverCorruption = MaxOverCorruptionList[currentDifficultyLevelModifyEnemiesHighestIndex];
            }
            else
            {
                MaxOverCorruption = MaxOverCorruptionList.Last();
            }
            return MaxOverCorruption;
        }
        #endregion
    }
    /// <summary>
    /// Pairs an enemy data asset with an amount; the constructor sets both fields.
    /// </summary>
    [System.Serializable]
    public class Minion
    {
        public int MinionAmount;

        public CorruptedAnimalData MinionData;

        public Minion(CorruptedAnimalData MinionData, int MinionAmount)
        {
            this.MinionData = MinionData;
            this.MinionAmount = MinionAmount;
        }
    }
}
