/*
 * Adds the corrupted-enemy layer on top of the shared unit effect handling. Initialize clears this
 * unit's effects and queues three groups of starting effects as feedback: difficulty starting
 * effects, ambush effects, and the enemy's own per-difficulty list. The battle flow then calls the
 * phase hooks: turn start and end, before drawing dice, purify, purge, reroll, rune cast and dice
 * cast. Each hook tests a fixed set of effects and activates the ones that are present. The
 * boolean hooks collect each check's result in a list and return true when any entry equals
 * EffectsValues.ACTIVATED. Corruption hiding and action value modifiers are passed on to the
 * sibling gauge and activation components.
 */
using UnityEngine;
using FMODUnity;
using NaughtyAttributes;
using System.Collections.Generic;

namespace Astrea
{
    public class CorruptedAnimalEffects : UnitEffects
    {
        [Header("Corrupted Animal Effects List")]
        [SerializeField] private CorruptedAnimalEffectsList corruptedAnimalEffectsList;
        [Header("Corrupted Animal Components")]
        [SerializeField] private CorruptedAnimalActivation corruptedAnimalActivation;
        [Header("Corrupted Animal Corruption Gauge")]
        [SerializeField] private CorruptedAnimalCorruptionGauge corruptedAnimalCorruptionGauge;
        [Header("Sothis")]
        [SerializeField] private SothisOmensHandler sothisOmensHandler;
        [SerializeField] private CellariusOmensHandler cellariusOmensHandler;
        [Header("Difficulty Levels")]
        [SerializeField] private DifficultyLevels difficultyLevels;

        /// <summary>
        /// Set only by Initialize. OnEndOfAllTurns, OnBeforeDrawDicePhaseEffects and
        /// OnPurifyEffects dereference it, so Initialize must run before any of those hooks.
        /// </summary>
        private CorruptedAnimalData corruptedAnimalData;

        #region Getters
        public CorruptedAnimalEffectsList CorruptedAnimalEffectsList => corruptedAnimalEffectsList;
        public CorruptedAnimalData CorruptedAnimalData => corruptedAnimalData;
        #endregion

        public void Initialize(CorruptedAnimalData corruptedAnimalData, bool startBattleInitialize)
        {
            this.corruptedAnimalData = corruptedAnimalData;

            // Removes effects left from earlier use without running their callbacks. The list is
            // then emptied if anything remains, so the starting effects below are added to an
            // empty set.
            RemoveAllEffectWithoutCallbacks();
            if (activeEffectsList.Count > EffectsValues.ZERO)
            {
                activeEffectsList.Clear();
            }

            // Starting Effects
            List<StartingEffect> startingEffectsList = difficultyLevels.GetCurrentDifficultyLevelStartingEffects(corruptedAnimalData, startBattleInitialize);
            // Every starting effect is queued with feedback rather than played at once. The queue
            // starts below when startBattleInitialize is false, or later through
            // OnEndInitializeBattleState.
            for (int i = 0; i < startingEffectsList.Count; i++)
            {
                StartingEffect startingEffect = startingEffectsList[i];
                unitFeedbackHandler.AddFeedbackAndEnqueueEffectFeedback(startingEffect.Effect, startingEffect.EffectAmount, true);
            }

            // In an ambush battle the unit also gets Ambush with no value and Hidden with an
            // infinite amount. Hidden is later activated before dice are drawn and decreased by
            // IsHiddenActiveDecreaseAndLeaveHiddenAnimation.
            if (ReferenceSingleton<TurnManager>.Instance.AmbushBattle)
            {
                unitFeedbackHandler.AddFeedbackAndEnqueueEffectFeedback(corruptedAnimalEffectsList.Ambush, EffectsValues.NO_VALUE, true);
                unitFeedbackHandler.AddFeedbackAndEnqueueEffectFeedback(corruptedAnimalEffectsList.HiddenEffect, EffectsValues.INFINITY, true);
            }

            #region Starting Effect List On CorruptedAnimalData
            StartingEffect[] startingEffects = null;
            // Uses the entry at the highest modified difficulty index, falling back to the last
            // entry when the list is shorter. For example, index 3 with two entries uses the
            // second entry.
            int highestDifficulyLevelModified = difficultyLevels.GetCurrentDifficultyLevelModifyEnemiesHighestIndex();
            if (corruptedAnimalData.StartingEffectsList.Count > highestDifficulyLevelModified)
            {
                startingEffects = corruptedAnimalData.StartingEffectsList[highestDifficulyLevelModified].startingEffects;
            }
            else
            {
                startingEffects = corruptedAnimalData.StartingEffectsList.Last().startingEffects;
            }
            for (int i = 0; i < startingEffects.Length; i++)
            {
                StartingEffect startingEffect = startingEffects[i];
                unitFeedbackHandler.AddFeedbackAndEnqueueEffectFeedback(startingEffect.Effect, startingEffect.EffectAmount, true);
            }
            #endregion

            // Outside a battle start, the queued feedback is started here and joystick setup is
            // skipped.
            if (!startBattleInitialize)
            {
                unitFeedbackHandler.EnqueueStartFeedbacksCoroutineActionsQueueState();
                return;
            }

            #region Joystick Input
            // Joystick details are prepared only if a joystick is in use at this moment.
            if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
            {
                unitEffectsJoystickInput.InitializeUnitDetailJoystickInput(corruptedAnimalData.unitDetailJoystickInput);
            }
            #endregion
        }

        public override void AddEffect(Effect effect, int effectAmount, bool effectFeedback = true, bool callEffectsCallbacks = true, GameObject source = null, bool gainingEffectVFXAndSFX = true, int renderLayer = -1)
        {
            // A Wave amount can be rewritten by the omen action before the base adds it. For
            // example, whatever the action returns for an incoming 2 is the amount actually added.
            if (effect == corruptedAnimalEffectsList.WaveEffect && cellariusOmensHandler.TridentOfDepthsWaveOmenAction != null)
            {
                effectAmount = cellariusOmensHandler.TridentOfDepthsWaveOmenAction.Invoke(effectAmount);
            }
            base.AddEffect(effect, effectAmount, effectFeedback, callEffectsCallbacks, source, gainingEffectVFXAndSFX);

            // While Omni Soul is active, each added effect is shared with the other units, passing
            // the adjusted amount and this unit as the origin.
            if (IsEffectActive(corruptedAnimalEffectsList.OmniSoulEffect, false))
            {
                corruptedAnimalEffectsList.OmniSoulEffect.ShareEffectWithOtherAstreas(source, effect, effectAmount, gameObject);
            }
        }

        public void OnEndPlayerTurn()
        {
            // Relief fires here only when the omen call with true returns true. OnEndTurnEffects
            // fires Relief only when the omen call with false returns false, so the omen decides
            // which of the two points handles Relief.
            if (IsEffectActive(effectsList.ReliefEffect, false) && sothisOmensHandler.ActivateTaintedKhepreshOmen(true))
            {
                IsEffectActiveWithActivation(effectsList.ReliefEffect, false);
            }
        }
        
        public override void OnStartCorruptPlayerState()
        {
            // Reality Disruption is checked before Corrupted Repair, and both run before the base
            // handling.
            IsEffectActiveWithActivation(corruptedAnimalEffectsList.RealityDisruptionEffect, true);
            IsEffectActiveWithActivation(corruptedAnimalEffectsList.CorruptedRepairEffect, false, false);
            base.OnStartCorruptPlayerState();
        }

        /// <summary>
        /// Overrides without calling the base, so no base end-of-corrupt-state work runs for this
        /// unit.
        /// </summary>
        public override void OnEndCorruptPlayerState()
        {
            // Left Empty
        }

        public override void OnEndOfAllTurns()
        {
            base.OnEndOfAllTurns();

            // This hook is gated by the EnableCustomOnBeforeDrawDicePhaseEffects flag, the same
            // flag used before drawing dice. One setting therefore turns on both unit-specific
            // hooks.
            if (corruptedAnimalData.EnableUnitsMiscData &&
                corruptedAnimalData.UnitsMiscData.EnableCustomOnBeforeDrawDicePhaseEffects)
            {
                corruptedAnimalData.UnitsMiscData.OnEndOfAllTurns();
            }

            IsEffectActiveWithActivation(corruptedAnimalEffectsList.FabricateSentinelsEffect, false);
            IsEffectActiveWithActivation(corruptedAnimalEffectsList.DeclineEffect, false, false);
            IsEffectActiveWithActivation(corruptedAnimalEffectsList.HatchingChrysalisEffect, false, false);
            IsEffectActiveWithActivation(corruptedAnimalEffectsList.GrimAwakeningEffect, false, false);
            IsEffectActiveWithActivation(corruptedAnimalEffectsList.CorruptedDodgeEffect, true, false);
            // Dice Gorger uses optional activation, unlike the other checks above it. None of
            // these results are returned.
            IsEffectActiveWithOptionalActivation(corruptedAnimalEffectsList.DiceGorgerEffect, false, false);
        }

        public void OnEndInitializeBattleState()
        {
            // Starts the feedback that Initialize queued when it ran with startBattleInitialize
            // set to true.
            unitFeedbackHandler.StartFeedbacksCoroutineIfAnyFeedbackOnQueue();
        }

        public override bool OnBeforeDrawDicePhaseEffects()
        {
            List<bool> activatedEffect = new List<bool>();
            // The base checks come first and count toward the result like the checks added below.
            activatedEffect.Add(base.OnBeforeDrawDicePhaseEffects());

            if (corruptedAnimalData.EnableUnitsMiscData &&
                corruptedAnimalData.UnitsMiscData.EnableCustomOnBeforeDrawDicePhaseEffects)
            {
                corruptedAnimalData.UnitsMiscData.OnBeforeDrawDicePhaseEffects();
            }

            activatedEffect.Add(IsEffectActiveWithActivation(corruptedAnimalEffectsList.HiddenEffect));
            activatedEffect.Add(IsEffectActiveWithActivation(corruptedAnimalEffectsList.HiddenCorruptionSourceLinkEffect));

            // The || short-circuits, so the corruption-source link variant is tried only when
            // Boost does not activate. If neither activates, the dice component is un-boosted;
            // this counts as an activation only when the component was boosted beforehand.
            if (!(IsEffectActiveWithActivation(corruptedAnimalEffectsList.BoostEffect) || IsEffectActiveWithActivation(corruptedAnimalEffectsList.BoostCorruptionSourceLinkEffect)))
            {
                // Requires a UnitsDiceActivation on the same GameObject, looked up on every call.
                UnitsDiceActivation unitsDiceActivation = GetComponent<UnitsDiceActivation>();
                if (unitsDiceActivation.IsBoosted)
                {
                    activatedEffect.Add(EffectsValues.ACTIVATED);
                }
                unitsDiceActivation.Boosted(false);
            }

            // Only on battle turn 2 exactly: Blighted Soul hides the corruption value and Obscure
            // hides over-corruption. Every other turn skips both.
            if (playerRunData.CurrentBattle.BattleTurnCounter == 2)
            {
                if (IsEffectActiveWithOptionalActivation(corruptedAnimalEffectsList.BlightedSoulEffect, true, false))
                {
                    ToggleHideCorruption(true);
                    activatedEffect.Add(EffectsValues.ACTIVATED);
                }
                if (IsEffectActiveWithActivation(corruptedAnimalEffectsList.ObscureEffect, true, false))
                {
                    ToggleHideOverCorruption(true);
                    activatedEffect.Add(EffectsValues.ACTIVATED);
                }
            }

            activatedEffect.Add(IsEffectActiveWithActivation(corruptedAnimalEffectsList.SingularityGoddessEffect, false));

            // True if any single check, base checks included, reported an activation.
            return activatedEffect.Contains(EffectsValues.ACTIVATED);
        }

        /// <summary>
        /// Passes straight to the corruption gauge. It is also called from the turn-2 Blighted Soul
        /// branch.
        /// </summary>
        public void ToggleHideCorruption(bool value)
        {
            corruptedAnimalCorruptionGauge.ToggleHideCorruption(value);
        }

        public void ToggleHideOverCorruption(bool value)
        {
            corruptedAnimalCorruptionGauge.ToggleHideOverCorruption(value);
        }

        /// <summary>
        /// Only Shadow Mantle is checked, and it is removed rather than activated.
        /// </summary>
        public bool EndPlayerTurnEffects()
        {
            List<bool> activatedEffect = new List<bool>();
            activatedEffect.Add(IsEffectActiveRemoveEffect(effectsList.ShadowMantleEffect, true));
            return activatedEffect.Contains(EffectsValues.ACTIVATED);
        }

        public override bool OnStartTurnEffects()
        {
            List<bool> activatedEffect = new List<bool>();
            // Base start-of-turn effects run before Decay and Dismal Cycle.
            activatedEffect.Add(base.OnStartTurnEffects());
            activatedEffect.Add(IsEffectActiveWithActivation(corruptedAnimalEffectsList.DecayEffect, false));
            activatedEffect.Add(IsEffectActiveWithOptionalActivation(corruptedAnimalEffectsList.DismalCycleEffect, false));
            return activatedEffect.Contains(EffectsValues.ACTIVATED);
        }

        public override bool OnEndTurnEffects()
        {
            List<bool> activatedEffect = new List<bool>();

            // Aphotic Instinct is triggered only when Decline's amount is above 1, for example 2.
            // Its result is not added to the return value.
            if (IsEffectActiveGetAmount(corruptedAnimalEffectsList.DeclineEffect, false) > 1)
            {
                IsEffectActiveWithActivation(corruptedAnimalEffectsList.AphoticInstinctEffect);
            }

            if (!sothisOmensHandler.ActivateTaintedKhepreshOmen(false))
            {
                activatedEffect.Add(IsEffectActiveWithActivation(effectsList.ReliefEffect, false));
            }

            // The base end-of-turn effects run after Relief and before Unholy Mist.
            activatedEffect.Add(base.OnEndTurnEffects());
            activatedEffect.Add(IsEffectActiveWithActivation(effectsList.UnholyMistEffect));

            return activatedEffect.Contains(EffectsValues.ACTIVATED);
        }

        public void OnPurifyEffectsBeforeCurrentCorruptionUpdate(float currentCorruption, GameObject source)
        {
            // Thorn and its link variant hit the purifying source only while corruption was above
            // zero and a source exists. This runs before the current corruption is updated.
            if (currentCorruption > 0 && source != null)
            {
                IsEffectActiveWithActivationWithSource(effectsList.ThornEffect, source, false);
                IsEffectActiveWithActivationWithSource(corruptedAnimalEffectsList.ThornCorruptionSourceLinkEffect, source, false);
            }
        }

        public override void OnPurifyEffects(float currentCorruption, GameObject source, int purifyAmount)
        {
            base.OnPurifyEffects(currentCorruption, source, purifyAmount);

            // Eldritch Connection forwards the full purifyAmount to the boss.
            if (IsEffectActive(corruptedAnimalEffectsList.EldritchConnectionEffect))
            {
                corruptedAnimalEffectsList.EldritchConnectionEffect.DealPurificationToBoss(purifyAmount);
            }

            if (corruptedAnimalData.EnableUnitsMiscData &&
                corruptedAnimalData.UnitsMiscData.EnableCustomOnPurifyEffects)
            {
                corruptedAnimalData.UnitsMiscData.CustomOnPurifyEffects();

            }

            IsEffectActiveWithActivation(corruptedAnimalEffectsList.OutbreakEffect, false, false);

            // These checks wait FramesToWaitToUpdateCorruption + 1 frames, one more than
            // BattleHandler's corruption-update wait. The currentCorruption captured at call time,
            // not a fresh read, decides whether they run.
            InvokeAlternatives.InvokeAfterMultipleFrames(ReferenceSingleton<GalreNia.CoroutineHandler>.Instance,
                ReferenceSingleton<BattleHandler>.Instance.FramesToWaitToUpdateCorruption + 1, () =>
                {
                    if (currentCorruption > 0)
                    {
                        IsEffectActiveWithActivationWithPurifyAmount(corruptedAnimalEffectsList.CrimsonEquinoxEffect, purifyAmount, source, false, false);

                        IsEffectActiveWithActivationWithSource(corruptedAnimalEffectsList.VengefulStabEffect, source, false, false);
                        IsEffectActiveWithActivationWithSource(corruptedAnimalEffectsList.UncontrollableMeissaEffect, source, false, false);
                        IsEffectActiveWithActivation(corruptedAnimalEffectsList.UnpredictableEffect, false, false);
                    }
                });
        }

        public bool OnPurgedEffects()
        {
            List<bool> activatedEffect = new List<bool>();
            // All six checks run even after one activates, because each result is added
            // separately.
            activatedEffect.Add(IsEffectActiveWithActivation(corruptedAnimalEffectsList.CursedSpiritEffect, false));
            activatedEffect.Add(IsEffectActiveWithActivation(corruptedAnimalEffectsList.BlightedSoulEffect, false));
            activatedEffect.Add(IsEffectActiveWithActivation(corruptedAnimalEffectsList.CursedBubbleEffect));
            activatedEffect.Add(IsEffectActiveWithOptionalActivation(corruptedAnimalEffectsList.DeepnessPresenceEffect));
            activatedEffect.Add(IsEffectActiveWithActivation(corruptedAnimalEffectsList.DeathBombEffect, false));
            activatedEffect.Add(IsEffectActiveWithActivation(corruptedAnimalEffectsList.WaveEffect, false));
            return activatedEffect.Contains(EffectsValues.ACTIVATED);
        }

        public void OnRerollEffects(int diceRerolledAmount)
        {
            if (IsEffectActive(corruptedAnimalEffectsList.BladesOfPainEffect, false))
            {
                // Blades of Pain receives the number of rerolled dice together with a fixed 1.
                corruptedAnimalEffectsList.BladesOfPainEffect.ActivateAction(gameObject, diceRerolledAmount, 1);
            }
        }

        public override void OnSpecificDiceCasted(Dice dice)
        {
            // Dice-specific effects run first, then Crimson Solstice, and the base handling runs
            // last.
            ActivateDiceSpecificEffects(corruptedAnimalEffectsList.NecroticPresenceEffect, dice);
            ActivateDiceSpecificEffects(corruptedAnimalEffectsList.CorruptedMoonlightEffect, dice);
            IsEffectActiveWithActivation(corruptedAnimalEffectsList.CrimsonSolsticeEffect, false, false);
            base.OnSpecificDiceCasted(dice);
        }

        public void OnRuneCasted()
        {
            // Singularity Goddess and Saiph's Help are activated with a null source. Crimson
            // Solstice is also triggered on dice casts.
            IsEffectActiveWithActivationWithSource(corruptedAnimalEffectsList.SingularityGoddessEffect, null, false, false);
            IsEffectActiveWithActivation(corruptedAnimalEffectsList.EldritchInfluenceEffect);
            IsEffectActiveWithActivation(corruptedAnimalEffectsList.CrimsonSolsticeEffect, false, false);
            IsEffectActiveWithActivation(corruptedAnimalEffectsList.DismalCycleEffect);
            IsEffectActiveWithActivationWithSource(corruptedAnimalEffectsList.SaiphsHelp, null, false, false);
        }

        public override void ToggleActionValueModifier(ActionValueModifier actionValueModifier)
        {
            // Action value modifiers live on the activation component. This class only forwards
            // the calls.
            corruptedAnimalActivation.ToggleActionValueModifier(actionValueModifier);
        }

        public override void UpdateActionValueModifier()
        {
            corruptedAnimalActivation.UpdateActionValueModifier();
        }

        /// <summary>
        /// Both blast effects are activated with default feedback. Because each result is stored,
        /// Wave is checked even when Death Bomb fires.
        /// </summary>
        public bool IsBlastActive()
        {
            List<bool> activatedEffect = new List<bool>();
            activatedEffect.Add(IsEffectActiveWithActivation(corruptedAnimalEffectsList.DeathBombEffect));
            activatedEffect.Add(IsEffectActiveWithActivation(corruptedAnimalEffectsList.WaveEffect));
            return activatedEffect.Contains(EffectsValues.ACTIVATED);
        }

        /// <summary>
        /// Returns corruptionAmount unchanged while Corrupted Critical has no stacks. Otherwise the
        /// effect computes the new amount from its stack count and the original amount.
        /// </summary>
        public int IsEnemyCriticalCorruptionCheckCritical(int corruptionAmount)
        {
            int amount = IsEffectActiveGetAmount(corruptedAnimalEffectsList.CorruptedCriticalEffect, false);
            if (amount > EffectsValues.ZERO)
            {
                return corruptedAnimalEffectsList.CorruptedCriticalEffect.GetCorruptionAmount(amount, corruptionAmount, this);
            }
            return corruptionAmount;
        }
        
        /// <summary>
        /// Uses up one Hidden stack and returns how long the leave-hidden animation takes. It
        /// returns 0 when Hidden is not active.
        /// </summary>
        public float IsHiddenActiveDecreaseAndLeaveHiddenAnimation()
        {
            if (IsEffectActiveAndDecreaseEffect(corruptedAnimalEffectsList.HiddenEffect, 1))
            {
                return corruptedAnimalEffectsList.HiddenEffect.LeaveHiddenAnimationGetHiddenAnimationTime(gameObject);
            }
            return 0f;
        }

        public bool IsWaveEffectActive()
        {
            return IsEffectActive(corruptedAnimalEffectsList.WaveEffect, false);
        }

        public bool IsBoostActive()
        {
            return IsEffectActive(corruptedAnimalEffectsList.BoostEffect);
        }

        public bool IsStunningAuraActive()
        {
            return IsEffectActive(corruptedAnimalEffectsList.StunningAuraEffect, true, false);
        }

        public bool IsSilencingAuraActive(bool feedback)
        {
            return IsEffectActive(corruptedAnimalEffectsList.SilencingAuraEffect, feedback);
        }
        
        public bool IsSilencingAuraActiveWithActivation()
        {
            return IsEffectActiveWithActivation(corruptedAnimalEffectsList.SilencingAuraEffect, false);
        }

        public bool IsParalyzingAuraActive()
        {
            return IsEffectActive(corruptedAnimalEffectsList.ParalyzingAuraEffect, false);
        }

        public bool IsAphoticInstinctActiveAndWithNoDoom()
        {
            // Both checks run without feedback. The repeated call with default arguments has its
            // result discarded; the return value is already decided.
            if (IsEffectActive(corruptedAnimalEffectsList.AphoticInstinctEffect, false)
                && !IsEffectActive(effectsList.DoomEffect, false))
            {
                IsEffectActive(corruptedAnimalEffectsList.AphoticInstinctEffect);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns Dusky Conversion's amount rather than a bool, so 0 means inactive.
        /// </summary>
        public int IsDuskyConversionActive()
        {
            return IsEffectActiveGetAmount(corruptedAnimalEffectsList.DuskyConversion, false);
        }

        public void IsDeepnessPresenceActiveWithActivation()
        {
            IsEffectActiveWithActivation(corruptedAnimalEffectsList.DeepnessPresenceEffect, false);
        }

        public bool IsEnemyCursedSandsCheckCursedSands(DiceInstance diceInstance)
        {
            // The dice instance is handed to Cursed Sands only when the effect has at least one
            // stack.
            int amount = IsEffectActiveGetAmount(corruptedAnimalEffectsList.CursedSandsEffect, false);
            if (amount > EffectsValues.ZERO && corruptedAnimalEffectsList.CursedSandsEffect.CheckCursedSands(diceInstance, amount, this))
            {
                return true;
            }
            return false;
        }

        public bool IsDiceGorgerActiveWithAtLeastOneAmount()
        {
            // The amount is read before activation, so the return value reflects the stacks held
            // before activation can change them.
            int amount = IsEffectActiveGetAmount(corruptedAnimalEffectsList.DiceGorgerEffect, false);
            IsEffectActiveWithActivation(corruptedAnimalEffectsList.DiceGorgerEffect, true, false);
            return amount > EffectsValues.ZERO;
        }

        public void ClearFeedbacksActionList()
        {
            // Passed to the feedback handler, which owns the queued feedback.
            unitFeedbackHandler.ClearFeedbacksActionList();
        }
    }
}
