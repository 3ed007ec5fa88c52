using Astrea.BattleActions;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Sets up every component of one sentinel from its runtime companion, in dependency order,
    /// and brings it back after a battle, a repair or a recycle.
    /// </summary>
    public class CompanionInitializer : MonoBehaviour
    {
        [Header("Components To Initialize")]
        [SerializeField] private CompanionCorruptionStats companionCorruptionStats;
        [SerializeField] private CompanionAbility companionAbility;
        [SerializeField] private CompanionSpriteControl companionSpriteControl;
        [SerializeField] private CompanionEffects companionEffects;
        [SerializeField] private TooltipNameInstance tooltipNameInstance;
        [SerializeField] private SentinelAutoRepairHUD sentinelAutoRepairHUD;

        [Header("Corruption")]
        [SerializeField] private int companionMaxCorruption = 10;

        [Header("Repair")]
        [SerializeField] private RepairAction repairAction;
        [Tooltip("The fainted sentinel shown while this one is broken; the target of repairs.")]
        [SerializeField] private GameObject faintedCompanionTarget;

        [Header("SFX")]
        [SerializeField] private CompanionSFXData companionSFXData;

        private RuntimeCompanion runtimeCompanion;
        private int positioningIndex;

        #region Getters
        public int PositioningIndex => positioningIndex;
        public RuntimeCompanion RuntimeCompanion => runtimeCompanion;
        public CompanionSFXData CompanionSFXData => companionSFXData;
        public SentinelAutoRepairHUD SentinelAutoRepairHUD => sentinelAutoRepairHUD;
        #endregion

        /// <summary>
        /// positioningIndex is the sentinel's slot, which CurrentCompanions keeps in step with its
        /// runtime companions.
        /// </summary>
        public void Initialize(RuntimeCompanion runtimeCompanion, int positioningIndex)
        {
            this.runtimeCompanion = runtimeCompanion;
            this.positioningIndex = positioningIndex;

            companionSpriteControl.Initialize(runtimeCompanion.CompanionData);
            companionCorruptionStats.Initialize(companionMaxCorruption, runtimeCompanion.CurrentCorruption);
            companionCorruptionStats.ResetCompletelyCorrupted();
            companionCorruptionStats.ToggleAliveAndFaintedCompanion(true);
            companionCorruptionStats.InitializeAugmentedWelding();
            sentinelAutoRepairHUD.ResetSentinelBrokenTurnsCounter();
            InitializeCompanionEffects(true);
            companionAbility.Initialize(GetCompanionDice());
            InitializeTooltipNameInstance();
        }

        /// <summary>
        /// Back to full health between battles: a broken sentinel is whole again, with its starting
        /// effects and its dice put away.
        /// </summary>
        public void EndOfBattleInitialize()
        {
            companionCorruptionStats.EndOfBattleInitialize();
            companionCorruptionStats.ResetCompletelyCorrupted();
            companionCorruptionStats.ToggleAliveAndFaintedCompanion(true);
            companionCorruptionStats.InitializeAugmentedWelding();
            sentinelAutoRepairHUD.ResetSentinelBrokenTurnsCounter();
            companionEffects.EndOfBattleInitializeAliveCompanion(runtimeCompanion.GetCombinedEffects());
            companionAbility.Initialize(GetCompanionDice());
        }

        /// <summary>
        /// Counts one more turn broken; when the repair timer runs out the sentinel is repaired at
        /// the start of the turn and true is returned.
        /// </summary>
        public bool CheckSentinelBrokenTurnsCounter()
        {
            if (!sentinelAutoRepairHUD.CheckSentinelBrokenTurnsCounter())
            {
                return false;
            }

            repairAction.InitializeCompanion(faintedCompanionTarget, true, -1, true);
            return true;
        }

        public void InitializeCompanionEffects(bool effectFeedback)
        {
            companionEffects.Initialize(runtimeCompanion, effectFeedback);
        }

        /// <summary>
        /// A repaired sentinel comes back with no corruption, its skeleton and its starting effects;
        /// the repair spawns its dice afterwards.
        /// </summary>
        public void InitializeCompanionEntirelyRepairAction(bool startOfTurnRepair)
        {
            companionSpriteControl.InitializeSkeletonAndLight();
            companionCorruptionStats.Initialize(companionMaxCorruption, 0);
            companionCorruptionStats.ResetCompletelyCorrupted();
            companionCorruptionStats.InitializeAugmentedWelding();
            sentinelAutoRepairHUD.ResetSentinelBrokenTurnsCounter();
            InitializeCompanionEffects(!startOfTurnRepair);
            companionAbility.Initialize(GetCompanionDice());
        }

        /// <summary>
        /// A recycled sentinel becomes another one in the same slot. Its dice stay out, so the
        /// recycle can roll the new die where the old one was.
        /// </summary>
        public void InitializeCompanionEntirelyWithoutStoreDiceRecycle(RuntimeCompanion runtimeCompanion)
        {
            this.runtimeCompanion = runtimeCompanion;

            companionSpriteControl.Initialize(runtimeCompanion.CompanionData);
            companionCorruptionStats.Initialize(companionMaxCorruption, 0);
            companionCorruptionStats.ResetCompletelyCorrupted();
            companionCorruptionStats.InitializeAugmentedWelding();
            sentinelAutoRepairHUD.ResetSentinelBrokenTurnsCounter();
            InitializeCompanionEffects(true);
            companionAbility.InitializeWithoutStoreDice(GetCompanionDice(), true);
            InitializeTooltipNameInstance();
        }

        private Dice GetCompanionDice()
        {
            return runtimeCompanion.CompanionData.GetCompanionLevels()[runtimeCompanion.CompanionLevel].CompanionDice;
        }

        private void InitializeTooltipNameInstance()
        {
            tooltipNameInstance.Initialize(runtimeCompanion.CompanionData.GetLocalizedCompanionName());
        }
    }
}
