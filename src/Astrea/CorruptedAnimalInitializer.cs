/*
 * Sets up a corrupted enemy's sibling components from one CorruptedAnimalData in a fixed order.
 * Corruption stats come first because sprite control receives them. Next come sprite control
 * (optional), effects and over-corruption, then the dice chosen by difficulty, the start-of-battle
 * dialogue and the tooltip name. The start-of-battle SFX queries read the data stored by
 * Initialize.
 */
using UnityEngine;

namespace Astrea
{
    public class CorruptedAnimalInitializer : MonoBehaviour
    {
        [Header("Components To Initialize")]
        [SerializeField] private CorruptedAnimalCorruptionStats corruptedAnimalCorruptionStats;
        [SerializeField] private CorruptedAnimalActivation corruptedAnimalActivation;
        [SerializeField] private CorruptedAnimalSpriteControl corruptedAnimalSpriteControl;
        [SerializeField] private CorruptedAnimalEffects corruptedAnimalEffects;
        [SerializeField] private CorruptedAnimalOverCorruption corruptedAnimalOverCorruption;
        [SerializeField] private UnitDialogue unitDialogue;
        [SerializeField] private TooltipNameInstance tooltipNameInstance;
        [Header("Difficulty Levels")]
        [SerializeField] private DifficultyLevels difficultyLevels;

        /// <summary>
        /// Set by Initialize only. InitializeForDebug leaves it untouched, and the SFX methods read
        /// it.
        /// </summary>
        private CorruptedAnimalData corruptedAnimalData;

        #region Getters
        public CorruptedAnimalOverCorruption CorruptedAnimalOverCorruption => corruptedAnimalOverCorruption;
        public CorruptedAnimalData CorruptedAnimalData => corruptedAnimalData;
        #endregion

        public void Initialize(CorruptedAnimalData corruptedAnimalData, bool startBattleInitialize, bool dontInitializeSpriteControl = false)
        {
            this.corruptedAnimalData = corruptedAnimalData;
            corruptedAnimalCorruptionStats.Initialize(corruptedAnimalData, startBattleInitialize);

            // When skipped here, sprite control can be set up later through
            // CorruptedAnimalSpriteControlInitialize, which always passes false for
            // startBattleInitialize.
            if(!dontInitializeSpriteControl)
            {
                corruptedAnimalSpriteControl.Initialize(corruptedAnimalData, corruptedAnimalCorruptionStats, startBattleInitialize);
            }
            corruptedAnimalEffects.Initialize(corruptedAnimalData, startBattleInitialize);
            corruptedAnimalOverCorruption.Initialize(corruptedAnimalData);

            Dice dice = null;
            // Picks the dice at the highest modified difficulty index, or the last dice when the
            // list is shorter. For example, index 2 with one dice uses that dice.
            int highestDifficulyLevelModified = difficultyLevels.GetCurrentDifficultyLevelModifyEnemiesHighestIndex();
            if(corruptedAnimalData.DiceList.Count > highestDifficulyLevelModified)
            {
                dice = corruptedAnimalData.DiceList[highestDifficulyLevelModified];
            }
            else
            {
                dice = corruptedAnimalData.DiceList.Last();
            }

            corruptedAnimalActivation.Initialize(dice);
            corruptedAnimalActivation.InitializeCorruptedAnimalData(corruptedAnimalData);

            if(corruptedAnimalData.EnableUnitsMiscData &&
                corruptedAnimalData.UnitsMiscData.EnableDialogueData)
            {
                unitDialogue.Initialize(corruptedAnimalData.UnitsMiscData.DialogueData);
                // Shows a random start-of-battle line once dialogue data is enabled for this
                // enemy.
                unitDialogue.HasDialogueTypeShowDialogueBoxRandomDialogue(DialogueTypeEnum.STARTOFBATTLE, true, false);
            }

            InitializeTooltipNameInstance(corruptedAnimalData);
        }

        public void InitializeTooltipNameInstance(CorruptedAnimalData corruptedAnimalData)
        {
            tooltipNameInstance.Initialize(corruptedAnimalData.GetLocalizedName());
        }
        
        public void CorruptedAnimalSpriteControlInitialize(CorruptedAnimalData corruptedAnimalData)
        {
            corruptedAnimalSpriteControl.Initialize(corruptedAnimalData, corruptedAnimalCorruptionStats, false);
        }

        public bool EnemyHasStartOfBattleSFXPlayIt()
        {
            EnemySFXData enemySFXData = corruptedAnimalData.EnemySFXData;
            // Same condition as EnemyHasStartOfBattleSFX, but this method also plays the sound.
            if (enemySFXData && enemySFXData.EnableStartOfBattle)
            {
                ReferenceSingleton<SFXHandler>.Instance.PlaySFX(enemySFXData.StartOfBattle);
                return true;
            }
            return false;
        }

        public bool EnemyHasStartOfBattleSFX()
        {
            EnemySFXData enemySFXData = corruptedAnimalData.EnemySFXData;
            if (enemySFXData && enemySFXData.EnableStartOfBattle)
            {
                return true;
            }
            return false;
        }

        public void InitializeForDebug(CorruptedAnimalData corruptedAnimalData)
        {
            // Sets up only stats, sprite and over-corruption, always as a battle start. Effects,
            // dice, dialogue and the tooltip are skipped.
            corruptedAnimalCorruptionStats.Initialize(corruptedAnimalData, true);
            corruptedAnimalSpriteControl.Initialize(corruptedAnimalData, corruptedAnimalCorruptionStats, true);
            corruptedAnimalOverCorruption.Initialize(corruptedAnimalData);
        }
    }
}
