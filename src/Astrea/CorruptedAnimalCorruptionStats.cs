/*
 * Tracks a corrupted animal's corruption, which defeats it on reaching zero, and its
 * over-corruption, extending the base CorruptionStats pipeline. Initialize computes the starting
 * corruption from enemy data, difficulty, map progress and run modifiers and passes it to the
 * gauge. Overrides of the purify and corrupt steps add dodge, omen and effect reactions, and
 * positive corruption changes also fill over-corruption up to its maximum. UpdateCorruption pushes
 * the values to the gauge, which owns the over-corrupted latch that this class reads back.
 * OnActionsOnQueueEnded empties over-corruption once that latch is set. The enemyDefeated flag
 * makes defeat handling run once until a reset.
 */
using Astrea.RunModifiers;
using DG.Tweening;
using NaughtyAttributes;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    public class CorruptedAnimalCorruptionStats : CorruptionStats
    {
        [SerializeField, Header("Corrupted Animal Components")] private CorruptedAnimalCorruptionGauge corruptedAnimalCorruptionGauge;
        [SerializeField] private CorruptedAnimalEffects corruptedAnimalEffects;
        [SerializeField] private CorruptedAnimalOverCorruption corruptedAnimalOverCorruption;
        public CorruptedAnimalOverCorruption CorruptedAnimalOverCorruption { get => corruptedAnimalOverCorruption;}
        [SerializeField, Header("Corrupted Animal Effects")] private CorruptedAnimalEffectsList corruptedAnimalEffectsList;

        [SerializeField, Header("Map Handler")] private MapHandler mapHandler;

        [SerializeField, Header("Omens")] private SothisOmensHandler sothisOmensHandler;
        [SerializeField] private HeveliusOmensHandler heveliusOmensHandler;

        [SerializeField, Header("Difficulty Level")] private DifficultyLevels difficultyLevels;

        /// <summary>
        /// Additions made here are clamped with Mathf.Min to maxOverCorruption, which the gauge's
        /// exact-equality check depends on.
        /// </summary>
        [ShowNonSerializedField] protected float currentOverCorruption;
        protected float maxOverCorruption;

        private CorruptedAnimalData corruptedAnimalData;
        public CorruptedAnimalData CorruptedAnimalData { get => corruptedAnimalData; }

        private bool infinityCorruption;
        public bool InfinityCorruption { get => infinityCorruption; }
        public void SetInfinityCorruption(bool value) => infinityCorruption = value;
        /// <summary>
        /// A starting corruption equal to this value means infinite corruption. Scaling skips it,
        /// and the gauge tests for the same number.
        /// </summary>
        private const int INFINITY_CORRUPTION_VALUE = 999;

        [SerializeField, Header("Debug")] private EnemyDebug enemyDebug;

        /// <summary>
        /// Set the first time EnemyDefeated runs. Initialize and the Modify-max methods clear it,
        /// so a restored enemy can be defeated again.
        /// </summary>
        private bool enemyDefeated;

        private bool disableOverCorruptionForTutorial;

        public bool OverCorrupted
        {
            get
            {
                return corruptedAnimalCorruptionGauge.OverCorrupted;
            }
        }

        public void SetDisableOverCorruptionForTutorial(bool value) => disableOverCorruptionForTutorial = value;

        /// <summary>
        /// The gauge is updated first and stores its own maximum. Clearing enemyDefeated lets an
        /// enemy that was at zero receive new corruption and be defeated again.
        /// </summary>
        public void ModifyMaxCorruption(float newCurrentCorruption, float newMaxCorruption, float extraFillDuration, bool changingToInfinityCorruption = false)
        {
            corruptedAnimalCorruptionGauge.ModifyMaxCorruptionAnimatedFill(newCurrentCorruption, newMaxCorruption, extraFillDuration, changingToInfinityCorruption);

            maxCorruption = newMaxCorruption;
            currentCorruption = newCurrentCorruption;

            enemyDefeated = false;
        }

        public void Initialize(CorruptedAnimalData corruptedAnimalData, bool startBattleInitialize)
        {
            this.corruptedAnimalData = corruptedAnimalData;

            // The debug override sets every value to 1 and skips all the scaling below.
            if (enemyDebug.allEnemiesOneHP)
            {
                currentCorruption = 1;
                maxCorruption = 1;
                maxOverCorruption = 1;
            }
            else
            {
                var difficultyLevelModifyEnemiesHighestIndex = difficultyLevels.GetCurrentDifficultyLevelModifyEnemiesHighestIndex();

                var startingCorruptionValueInclusive = corruptedAnimalData.GetStartingCorruption(difficultyLevelModifyEnemiesHighestIndex, mapHandler.CurrentAreaIndex);

                var startingCorruption = 0f;
                // Ambush battles always start at the range minimum.
                if (ReferenceSingleton<TurnManager>.Instance.AmbushBattle)
                {
                    startingCorruption = startingCorruptionValueInclusive.minValue;
                }
                else
                {
                    // A maxValue of zero means a fixed value, so only minValue is used. Otherwise
                    // corruption scales with how far the current battle is along the area's battle
                    // list.
                    if (startingCorruptionValueInclusive.maxValue != default(int))
                    {
                        // Case: Scaling Max Corruption
                        var battleIndexesCount = (float)mapHandler.BattleIndexes.Count - 1;

                        // Position of the current level in BattleIndexes. The last match wins, and
                        // with no match it stays 0, which yields the minimum.
                        var currentBattleIndex = 0f;
                        for (int i = 0; i < mapHandler.BattleIndexes.Count; i++)
                        {
                            if (mapHandler.BattleIndexes[i] == mapHandler.CurrentAreaLevelIndex)
                            {
                                currentBattleIndex = i;
                            }
                        }

                        var corruptionValueDiference = startingCorruptionValueInclusive.maxValue - startingCorruptionValueInclusive.minValue;
                        // The expression reduces to min + (index / (count - 1)) * (max - min).
                        // Example: 5 battles, index 2, range 10 to 30 gives 20. A single battle
                        // makes the divisor zero, so the minimum is used.
                        startingCorruption = battleIndexesCount > 0
                            ? ((currentBattleIndex - battleIndexesCount) / battleIndexesCount + 1) * corruptionValueDiference + startingCorruptionValueInclusive.minValue
                            : startingCorruptionValueInclusive.minValue;
                    }
                    else
                    {
                        // Case: Static Min Corruption
                        startingCorruption = startingCorruptionValueInclusive.minValue;
                    }
                }

                // Adds the ceiling of start times the difficulty percentage. Example: 20 at 0.25
                // becomes 25, and 21 at 0.25 adds ceil(5.25)=6 for 27. The infinite value is left
                // untouched.
                if (!corruptedAnimalData.IgnoreAnomalyLevelStartingCorruptionModifier && startingCorruption != INFINITY_CORRUPTION_VALUE)
                {
                    var difficultyLevelIncreaseCorruptionMaxPercentageValue = difficultyLevels.GetCurrentDifficultyLevelIncreaseMaxCorruptionPercentage();
                    startingCorruption += Mathf.CeilToInt(startingCorruption * difficultyLevelIncreaseCorruptionMaxPercentageValue);
                }

                // Applied after difficulty, so the two compound. Example: 25 with a 0.2 modifier
                // adds 5 for 30.
                if (ReferenceSingleton<RunModifiersManager>.Instance.IncreaseEnemiesMaxCorruptionRunModifierAmount > 0 && startingCorruption != INFINITY_CORRUPTION_VALUE)
                {
                    startingCorruption += Mathf.CeilToInt(startingCorruption * ReferenceSingleton<RunModifiersManager>.Instance.IncreaseEnemiesMaxCorruptionRunModifierAmount);
                }

                // Fractional interpolated values round up, so 17.5 becomes 18. Current and max
                // start equal, so the enemy begins at full corruption.
                currentCorruption = Mathf.Ceil(startingCorruption);
                maxCorruption = Mathf.Ceil(startingCorruption);

                maxOverCorruption = corruptedAnimalData.GetMaxOverCorruption(difficultyLevelModifyEnemiesHighestIndex);
            }

            // Over-corruption restarts at zero on every initialization, the debug path included.
            currentOverCorruption = 0;

            corruptedAnimalCorruptionGauge.Initialize(currentCorruption, maxOverCorruption, startBattleInitialize);

            // Tested after scaling, which skipped the marker, so a start of 999 stays infinite
            // here.
            infinityCorruption = currentCorruption == INFINITY_CORRUPTION_VALUE;

            enemyDefeated = false;

            spawnFeedbackCoroutine = null;
        }

        /// <summary>
        /// The current value is taken as passed, without clamping to the new maximum. The gauge is
        /// driven before local state changes.
        /// </summary>
        public void ModifyMaxOverCorruptionAnimatedFill(float newCurrentOverCorruption, float newMaxOverCorruption, float extraFillDuration)
        {
            corruptedAnimalCorruptionGauge.ModifyMaxOverCorruptionAnimatedFill(newCurrentOverCorruption, newMaxOverCorruption, extraFillDuration);

            maxOverCorruption = newMaxOverCorruption;
            currentOverCorruption = newCurrentOverCorruption;

            enemyDefeated = false;
        }

        /// <summary>
        /// Example: max 5 plus -10 gives -5, which clamps to 1. With current 3, the gauge is shown
        /// min(3,1)=1, which equals the maximum and can trip the gauge's over-corruption latch. The
        /// stored current stays 3.
        /// </summary>
        public void ModifyMaxOverCorruption(int amount)
        {
            maxOverCorruption += amount;
            maxOverCorruption = Mathf.Clamp(maxOverCorruption, 1, 99);
            corruptedAnimalCorruptionGauge.ModifyMaxOverCorruption(maxOverCorruption);
            corruptedAnimalCorruptionGauge.UpdateCorruptionGauge(currentCorruption, Mathf.Min(currentOverCorruption, maxOverCorruption));
        }

        /// <summary>
        /// Zeroing the current value also clears the gauge's over-corrupted latch on the update
        /// below.
        /// </summary>
        public void ModifyMaxOverCorruptionExactlyNewAmountAndZero(int amount)
        {
            maxOverCorruption = amount;
            currentOverCorruption = 0;
            corruptedAnimalCorruptionGauge.ModifyMaxOverCorruption(maxOverCorruption);
            corruptedAnimalCorruptionGauge.UpdateCorruptionGauge(currentCorruption, currentOverCorruption);
        }

        /// <summary>
        /// Example: max 5, current 4 plus 3 gives 5, which reaches the maximum and lets the gauge
        /// queue the over-corruption routine.
        /// </summary>
        public void ModifyOverCorruption(int amount)
        {
            currentOverCorruption += amount;
            currentOverCorruption = Mathf.Min(currentOverCorruption, maxOverCorruption);
            corruptedAnimalCorruptionGauge.UpdateCorruptionGauge(currentCorruption, currentOverCorruption);
        }

        public int Purify(int amount, GameObject source, bool playSFX)
        {
            return Purify(amount, source, CorruptionPurifyModifierEnum.NONE, playSFX);
        }

        /// <summary>
        /// Returns the base result after defensive handling. Only a positive result or
        /// INFINITY_PURIFY runs the effect reactions, with INFINITY_PURIFY converted to 999
        /// wherever an effect needs a number.
        /// </summary>
        public override int Purify(int amount, GameObject source = null, CorruptionPurifyModifierEnum corruptionPurifyModifierEnum = CorruptionPurifyModifierEnum.NONE, bool playSFX = false)
        {
            // unitEffects must actually be a CorruptedAnimalEffects, or this cast throws an
            // InvalidCastException.
            var corruptedAnimalUnitEffects = (CorruptedAnimalEffects)unitEffects;

            corruptedAnimalUnitEffects.OnPurifyEffectsBeforeCurrentCorruptionUpdate(currentCorruption, source);

            var amountDodge = unitEffects.IsEffectActiveGetAmount(corruptedAnimalEffectsList.CorruptedDodgeEffect);
            // Case: Can dodge
            if (amountDodge > 0 && corruptedAnimalEffectsList.CorruptedDodgeEffect.CheckDodgePurify(amountDodge, unitEffects, source))
            {
                // A successful dodge sends -1 to the base purify instead of the amount and also
                // suppresses the purify omen below.
                amount = -1;
            }
            var applyPurifyOmen = amount != -1;

            var amountDefensive = base.Purify(amount, source, corruptionPurifyModifierEnum, playSFX);

            if (applyPurifyOmen)
                purifyOmensHandler.OnEnemyPurifiedSyzygyStarDealCorruption(gameObject);

            if (amountDefensive > 0 || amountDefensive == EffectsValues.INFINITY_PURIFY)
            {
                playerData.CurrentCharacter.CharacterAchievement.OnEnemyPurified(amountDefensive, this, source);

                if (unitEffects.IsEffectActive(corruptedAnimalEffectsList.HatchingChrysalisEffect))
                {
                    corruptedAnimalEffectsList.HatchingChrysalisEffect.IncreaseSerenity(gameObject);
                }

                if (unitEffects.IsEffectActive(corruptedAnimalEffectsList.AphoticInstinctEffect))
                {
                    corruptedAnimalEffectsList.AphoticInstinctEffect.DecreaseDoom(unitEffects, amountDefensive == EffectsValues.INFINITY_PURIFY ? INFINITY_CORRUPTION_VALUE : amountDefensive);
                }

                if (unitEffects.IsEffectActive(corruptedAnimalEffectsList.VortexBubbleEffect))
                {
                    if (corruptedAnimalEffectsList.VortexBubbleEffect.CheckVortexBubbleEffect(amountDefensive == EffectsValues.INFINITY_PURIFY ? INFINITY_CORRUPTION_VALUE : amountDefensive))
                    {
                        unitEffects.IsEffectActiveWithActivation(corruptedAnimalEffectsList.VortexBubbleEffect);
                    }
                }

                // The Wave check waits the battle handler's corruption-update frame count plus
                // two, then re-tests defeat, so a purify that defeats the enemy does not trigger
                // Wave.
                ReferenceSingleton<GalreNia.CoroutineHandler>.Instance.InvokeAfterMultipleFrames(ReferenceSingleton<BattleHandler>.Instance.FramesToWaitToUpdateCorruption + 2, () =>
                {
                    if (!IsDefeated())
                    {
                        var amountWave = unitEffects.IsEffectActiveGetAmount(corruptedAnimalEffectsList.WaveEffect);
                        if (amountWave > 0)
                        {
                            corruptedAnimalEffectsList.WaveEffect.CheckWaveTrigger(amountWave, gameObject);
                        }
                    }
                });

                // With DeepnessPresence, purification also fills over-corruption unless Calm
                // activates. The new value is not pushed to the gauge within this method.
                if (corruptedAnimalUnitEffects.IsEffectActive(corruptedAnimalEffectsList.DeepnessPresenceEffect))
                {
                    if (!unitEffects.IsEffectActiveWithActivation(corruptedAnimalEffectsList.CalmEffect))
                    {
                        currentOverCorruption += amountDefensive == EffectsValues.INFINITY_PURIFY ? INFINITY_CORRUPTION_VALUE : amountDefensive;
                        currentOverCorruption = Mathf.Min(currentOverCorruption, maxOverCorruption);
                    }
                }

                if (unitEffects.IsEffectActive(corruptedAnimalEffectsList.UncontrollableMeissaEffect))
                {
                    corruptedAnimalEffectsList.UncontrollableMeissaEffect.MeissaPurified(source, this);
                }
            }
            return amountDefensive;
        }

        /// <summary>
        /// Link stacks are subtracted before the base modifiers, with a floor of zero. Example: 7
        /// with link 3 gives 4, and with link 10 gives 0.
        /// </summary>
        protected override int GetPurifyAmountWithDefensiveModifiers(int amount)
        {
            var astreaCorruptionLinkAmount = unitEffects.IsEffectActiveGetAmount(corruptedAnimalEffectsList.SkinCorruptionSourceLinkEffect, true);
            amount = Mathf.Max(amount - astreaCorruptionLinkAmount, 0);
            return base.GetPurifyAmountWithDefensiveModifiers(amount);
        }

        protected override int GetAfterMinimizePurifyModifier(int amount, GameObject source)
        {
            amount = purifyOmensHandler.OnEnemiesReceivePurifyModifiers(amount);

            // Each purify with Fission Expertise consumes one player Astrium stack to add the
            // expertise amount. Without Astrium the amount is unchanged.
            var fissionExpertiseAmount = unitEffects.IsFissionExpertiseGetAmount();
            if (fissionExpertiseAmount > 0)
            {
                var playerEffects = ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<PlayerEffects>();
                if (playerEffects.IsPlayerAstriumGetAmount(false) > 0)
                {
                    playerEffects.IsPlayerAstriumDecreaseEffect(1);
                    amount += fissionExpertiseAmount;
                }
            }

            return amount;
        }

        /// <summary>
        /// Zeroing corruption makes UpdateCorruption redraw the gauge at 0. The normal path then
        /// reaches EnemyDefeated(false) through PurifiedMoreThanCorrupted, while the boss-minion
        /// path calls EnemyDefeated(true) directly.
        /// </summary>
        public void InstantlyDefeatEnemy(bool minionDefeatedByBossDefeat = false)
        {
            currentCorruption = 0;
            UpdateCorruption(CorruptionPurifyModifierEnum.NONE);

            if (!minionDefeatedByBossDefeat)
            {
                PurifiedMoreThanCorrupted();
            }
            else
            {
                EnemyDefeated(true);
            }
        }

        public override int Corrupt(int amount, GameObject source = null, CorruptionPurifyModifierEnum corruptionPurifyModifierEnum = CorruptionPurifyModifierEnum.NONE, bool playSFX = false)
        {
            // The omen adjusts the amount before the base corruption pipeline sees it.
            amount = miscOmensHandler.OnEnemyCorruptedDecimatorSkullModifier(amount);
            return base.Corrupt(amount, source, corruptionPurifyModifierEnum, playSFX);
        }

        protected override void OnCorruptionBlocked(int corruptionBlockedAmount, GameObject source)
        {
            if (ReferenceSingleton<BattleHandler>.Instance.IsSourcePlayerOrCompanions(source))
            {
                heveliusOmensHandler.OnEnemyCorruptionBlocked(gameObject, corruptionBlockedAmount);
            }
        }

        /// <summary>
        /// Infinite corruption ignores every decrease. A defeated enemy still above zero is forced
        /// to zero by any increase. Otherwise each increase also adds the same amount to
        /// over-corruption unless the tutorial flag, the Ethereal Plume affliction case or an
        /// activated Calm prevents it.
        /// </summary>
        protected override void ChangeCurrentCorruption(int amount, CorruptionPurifyModifierEnum corruptionPurifyModifierEnum)
        {
            if (amount < 0 && infinityCorruption)
            {
                return;
            }

            if (amount > 0 && enemyDefeated && currentCorruption > 0)
            {
                currentCorruption = 0;
                return;
            }

            base.ChangeCurrentCorruption(amount, corruptionPurifyModifierEnum);

            if (amount > 0 
                && !disableOverCorruptionForTutorial
                && !sothisOmensHandler.IsEtherealPlumeOmenActiveAndAfflictionCorruption(corruptionPurifyModifierEnum) 
                && !unitEffects.IsEffectActiveWithActivation(corruptedAnimalEffectsList.CalmEffect)
                )
            {
                Debug.Log("Change Current Corruption - Over Corruption Before Change " + currentOverCorruption);

                currentOverCorruption += amount;
                // Example: over-corruption 3 with max 5 plus a corruption increase of 4 caps at 5.
                currentOverCorruption = Mathf.Min(currentOverCorruption, maxOverCorruption);

                Debug.Log("Change Current Corruption - Over Corruption After Change " + currentOverCorruption);
            }
        }

        /// <summary>
        /// A defeated enemy skips the base update and the gauge always shows zero corruption.
        /// </summary>
        protected override void UpdateCorruption(CorruptionPurifyModifierEnum corruptionPurifyModifierEnum)
        {
            if (IsDefeated())
            {
                corruptedAnimalCorruptionGauge.UpdateCorruptionGauge(0, currentOverCorruption);
            }
            else
            {
                base.UpdateCorruption(corruptionPurifyModifierEnum);

                Debug.Log("UpdateCorruption - currentOverCorruption: " + currentOverCorruption);

                corruptedAnimalCorruptionGauge.UpdateCorruptionGauge(currentCorruption, currentOverCorruption);
            }
        }

        protected override void CorruptedMoreThanPurified()
        {
            spriteControl.OnReceiveCorruption();
        }

        protected override void PurifiedMoreThanCorrupted()
        {
            if (currentCorruption <= 0)
            {
                EnemyDefeated(false);
            }
            else
            {
                spriteControl.OnReceivePurify();
            }
        }

        /// <summary>
        /// A repeated defeat only plays the purify reaction. With OmniSoul, the active effects are
        /// copied before the fatal-damage reaction and handed to the ball transformation. Otherwise
        /// the enemy is removed from the active list and, for a corruption source, marks the source
        /// purged.
        /// </summary>
        private void EnemyDefeated(bool minionDefeatedByBossDefeat)
        {
            if (enemyDefeated)
            {
                spriteControl.OnReceivePurify();
            }
            else
            {
                enemyDefeated = true;

                var corruptedAnimalSpriteControl = (CorruptedAnimalSpriteControl)spriteControl;

                if (corruptedAnimalEffects.IsEffectActive(corruptedAnimalEffectsList.OmniSoulEffect))
                {
                    var activeEffectsList = corruptedAnimalEffects.activeEffectsList.Duplicate();

                    corruptedAnimalSpriteControl.OnReceiveFatalDamage(minionDefeatedByBossDefeat);
                    corruptedAnimalEffectsList.OmniSoulEffect.OneAstreaDefeatedTurnIntoBall(gameObject, activeEffectsList);
                }
                else
                {
                    corruptedAnimalSpriteControl.OnReceiveFatalDamage(minionDefeatedByBossDefeat);
                    var actionsQueueState = ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState;
                    if (corruptedAnimalData.CorruptionSource)
                    {
                        actionsQueueState.CorruptionSourcePurged = true;
                    }
                    actionsQueueState.CurrentCorruptedAnimals.activeCorruptedAnimals.Remove(gameObject);
                }
            }
        }

        public void OnEndCorruptPlayerState()
        {
        }

        /// <summary>
        /// Over-corruption is emptied only once the gauge has latched. Sending zero to the gauge
        /// also clears that latch.
        /// </summary>
        public void OnActionsOnQueueEnded()
        {
            if (corruptedAnimalCorruptionGauge.OverCorrupted)
            {
                SetOverCorruptionToZero();
            }
        }

        public void SetOverCorruptionToZero()
        {
            Debug.Log("SetOverCorruptionToZero - currentOverCorruption: " + currentOverCorruption);

            currentOverCorruption = 0;
            corruptedAnimalCorruptionGauge.UpdateCorruptionGauge(currentCorruption, currentOverCorruption);
        }

        /// <summary>
        /// Re-runs setup with the stored data outside battle start, so the gauge animates to the
        /// new values.
        /// </summary>
        public void OnToggleEnemyOneHP()
        {
            Initialize(corruptedAnimalData, false);
        }

        /// <summary>
        /// enemyDefeated keeps the enemy defeated even if its corruption later rises above zero.
        /// </summary>
        public override bool IsDefeated()
        {
            return currentCorruption <= 0 || enemyDefeated;
        }

        /// <summary>
        /// Example: 3 of 5 gives 0.6. The divisor comes from Initialize or the Modify methods.
        /// </summary>
        public float GetOverCorruptionPercentage()
        {
            return currentOverCorruption / maxOverCorruption;
        }
    }
}
