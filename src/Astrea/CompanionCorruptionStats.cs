/*
 * Companion-specific corruption on top of CorruptionStats. Corrupt adds extra corruption from each
 * active link effect before the base call. Purify passes the purified amount to an omen action
 * when the source is the player or a companion. UpdateCorruption reports negative corruption as
 * excess purify, runs the base update, then refreshes the gauge. Reaching max corruption breaks
 * the companion once: it saves its effects and raises the broken sentinel count, unless it was
 * just recycled. Max corruption can be raised or lowered, always measured from the value given to
 * Initialize.
 */
using NaughtyAttributes;
using UnityEngine;
using DG.Tweening;
using GalreNia;

namespace Astrea
{
    using BattleActions;
    public class CompanionCorruptionStats : CorruptionStats
    {
        [Header("Companion Components")]
        [SerializeField]
        private CompanionCorruptionGauge companionCorruptionGauge;
        [SerializeField]
        private GameObject aliveCompanion;
        [SerializeField]
        private bool companionForBattle;

        [ShowIf("companionForBattle")]
        [SerializeField]
        private GameObject faintedCompanion;
        [ShowIf("companionForBattle")]
        [SerializeField]
        private AustraOmensHandler austraOmensHandler;

        /// <summary>
        /// Set only in Initialize. Increase and decrease start from it, so repeated calls replace
        /// each other rather than stacking.
        /// </summary>
        private int originalMaxCorruption;
        /// <summary>
        /// The bonus applied by the last IncreaseMaxCorruption call, used to shift current
        /// corruption by only the change.
        /// </summary>
        private int currentAugmentedWeldingAmount;
        /// <summary>
        /// Ensures the break handling runs once. Only ResetCompletelyCorrupted clears it.
        /// </summary>
        private bool completelyCorrupted;

        /// <summary>
        /// An as-cast: this is null when spriteControl is not a CompanionSpriteControl.
        /// </summary>
        private CompanionSpriteControl companionSpriteControl => spriteControl as CompanionSpriteControl;

        public void ResetCompletelyCorrupted()
        {
            completelyCorrupted = false;
        }
        public void OnPlayerCompletelyCorruptedAnimation()
        {
            DisableAliveCompanion(true);
            companionSpriteControl.PlayReceiveFatalDamage();
        }

        /// <summary>
        /// The gauge is initialized empty and is not given currentCorruption here, so a nonzero
        /// starting value appears only after the next update.
        /// </summary>
        public void Initialize(int companionMaxCorruption, int currentCorruption)
        {
            this.currentCorruption = currentCorruption;
            maxCorruption = companionMaxCorruption;
            originalMaxCorruption = companionMaxCorruption;

            companionCorruptionGauge.Initialize(companionMaxCorruption);
            spawnFeedbackCoroutine = null;
        }
        public void EndOfBattleInitialize()
        {
            // Restores the original max, which undoes any welding increase or decrease, then
            // zeroes corruption and pushes both to the gauge.
            maxCorruption = originalMaxCorruption;

            companionSpriteControl.InitializeSkeletonAndLight();

            currentCorruption = 0;
            companionCorruptionGauge.UpdateMaxCorruption(currentCorruption, (int)maxCorruption);
        }

        public override int Purify(int amount, GameObject source = null, CorruptionPurifyModifierEnum corruptionPurifyModifierEnum = CorruptionPurifyModifierEnum.NONE, bool playSFX = false)
        {
            // The omen receives the amount the base returns, not the requested amount.
            amount = base.Purify(amount, source, corruptionPurifyModifierEnum, playSFX);

            if (ReferenceSingleton<BattleHandler>.Instance.IsSourcePlayerOrCompanions(source))
            {
                austraOmensHandler.TempestPollenOmenAction?.Invoke(amount);
            }

            return amount;
        }

        public override int Corrupt(int amount, GameObject source = null, CorruptionPurifyModifierEnum corruptionPurifyModifierEnum = CorruptionPurifyModifierEnum.NONE, bool playSFX = false)
        {
            // The as-cast requires unitEffects to be CompanionEffects; otherwise the calls below
            // fail on null.
            var effects = unitEffects as CompanionEffects;

            // Each helper returns 0 when its link is inactive. Example: two active links adding 2
            // each turn a corrupt of 5 into 9 before the base applies it.
            int increasedCorruptionThornLinkEffect = effects.IsLinkRockPlateActiveGetCorruptionIncreaseAmount();
            amount += increasedCorruptionThornLinkEffect;
            int increasedCorruptionBoostLinkEffect = effects.IsBoostLinkEffectActiveGetCorruptionIncreaseAmount();
            amount += increasedCorruptionBoostLinkEffect;
            int increasedCorruptionEmpowerLinkEffect = effects.IsLinkEmpowerActiveGetCorruptionIncreaseAmount();
            amount += increasedCorruptionEmpowerLinkEffect;
            int increasedCorruptionCivilLinkEffect = effects.IsLinkThornActiveGetCorruptionIncreaseAmount();
            amount += increasedCorruptionCivilLinkEffect;

            return base.Corrupt(amount, source, corruptionPurifyModifierEnum, playSFX);
        }

        /// <summary>
        /// Jumps straight to max corruption without going through Corrupt, saving effects first.
        /// The broken count is raised here directly, and the completelyCorrupted flag is not set.
        /// </summary>
        public void InstantlyDefeatCompanionScrapping(CompanionScrappingAction companionScrappingAction)
        {
            GetComponent<CompanionEffects>().SavePreviousEffects();
            currentCorruption = maxCorruption;
            UpdateCorruption(CorruptionPurifyModifierEnum.NONE);
            companionSpriteControl.PlayReceiveFatalDamageInstantlyDefeatCompanionScrapping(companionScrappingAction);
            ReferenceSingleton<PlayerDiceManager>.Instance.PlayerDiceHolder.BrokenSentinelAmount++;
        }

        protected override void UpdateCorruption(CorruptionPurifyModifierEnum corruptionPurifyModifierEnum)
        {
            if (currentCorruption < 0)
            {
                // Example: corruption -3 reports 3 as excess purify. This check runs before the
                // base update.
                purifyOmensHandler.OnPlayerAndSentinelsExceededPurify((int)-currentCorruption);
            }
            base.UpdateCorruption(corruptionPurifyModifierEnum);

            // Runs after the base call so the gauge shows whatever value the base leaves.
            companionCorruptionGauge.UpdateCorruptionGauge(currentCorruption);
        }
        protected override void CorruptedMoreThanPurified()
        {
            // Requires exact equality with the max; any lower value plays the normal corruption
            // reaction.
            if (currentCorruption == maxCorruption)
            {
                CompanionCompletelyCorrupted();
            }
            else
            {
                spriteControl.OnReceiveCorruption();
            }
        }
        protected override void PurifiedMoreThanCorrupted()
        {
            spriteControl.OnReceivePurify();
        }
        protected void CompanionCompletelyCorrupted()
        {
            Debug.Log($"**** CompanionCompletelyCorrupted: {completelyCorrupted.ToString()} ****");
            // Hits after the companion is already broken only play the normal corruption reaction.
            if (completelyCorrupted)
            {
                spriteControl.OnReceiveCorruption();
                return;
            }

            // Effects are saved before the recycle check, so they are kept even when the method
            // returns early.
            GetComponent<CompanionEffects>().SavePreviousEffects();

            var companionEffects = unitEffects as CompanionEffects;
            // Need to wait for relink to purify corruption the rest so we return
            if (companionEffects.JustRecycled)
            {
                return;
            }

            // Set only after the recycle check, so a recycled companion can still break later.
            completelyCorrupted = true;

            ReferenceSingleton<PlayerDiceManager>.Instance.PlayerDiceHolder.BrokenSentinelAmount++;
            spriteControl.OnReceiveFatalDamage();
        }
        public void DisableAliveCompanion(bool playerCompletelyCorrupted)
        {
            GetComponent<CompanionInitializer>().SentinelAutoRepairHUD.Initialize(playerCompletelyCorrupted);
            ToggleAliveAndFaintedCompanion(false);
        }

        /// <summary>
        /// faintedCompanion is shown in the inspector only for battle companions. Calling this
        /// needs it assigned.
        /// </summary>
        public void ToggleAliveAndFaintedCompanion(bool value)
        {
            aliveCompanion.SetActive(value);
            faintedCompanion.SetActive(!value);
        }
        public void ToggleAliveCompanion(bool value)
        {
            aliveCompanion.SetActive(value);
        }

        public void InitializeAugmentedWelding()
        {
            currentAugmentedWeldingAmount = 0;
        }
        public void IncreaseMaxCorruption(int amount)
        {
            // Example: original 10, first call with 3 gives max 13 and current +3. A later call
            // with 5 gives max 15 and current +2.
            maxCorruption = originalMaxCorruption + amount;
            // when augment welding is active, with this we keep track of how much did the max corruption increased to ajust the current corruption
            currentCorruption += amount - currentAugmentedWeldingAmount;
            // this needs to be set after the previous line for the caclulation to work
            currentAugmentedWeldingAmount = amount;
            companionCorruptionGauge.UpdateMaxCorruption(currentCorruption, (int)maxCorruption);
        }
        /// <summary>
        /// Current corruption and the welding tracker are left unchanged. Only the max and the
        /// gauge move.
        /// </summary>
        public void DecreaseMaxCorruption(int amount)
        {
            maxCorruption = originalMaxCorruption - amount;
            companionCorruptionGauge.UpdateMaxCorruption(currentCorruption, (int)maxCorruption);
        }
        public override bool IsDefeated()
        {
            // Defeat means exactly max corruption, the same test CorruptedMoreThanPurified uses.
            return currentCorruption == maxCorruption;
        }
    }
}
