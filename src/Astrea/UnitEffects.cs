/*
 * Keeps the list of effect instances on one unit and routes every effect rule through it: adding
 * (with Protection or Hollow Skin negation and stacking onto an existing instance), decreasing,
 * removing and querying. Turn, draw-phase and corruption hooks call the query-and-activate helpers
 * in a fixed order and report whether anything fired, and subclasses override these virtual hooks.
 * Visible changes are mirrored through UnitFeedbackHandler's queue. Instances are taken from and
 * returned to the shared PoolHandler, and the icon grid is resized each time the list grows or
 * shrinks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using NaughtyAttributes;
using Object = UnityEngine.Object;

// This class is in charge of activating and adding effect through all the logic that this types implies esthetic logic wise (effects have icons, names and descriptions, and they have particles and animations that has to play)

namespace Astrea
{
    public class UnitEffects : MonoBehaviour
    {
        /// <summary>
        /// The prefab's name is the PoolHandler key used when AddEffect needs a new instance.
        /// </summary>
        [Header("Effect Instance")]
        [SerializeField] protected GameObject effectInstancePrefab;

        [Header("Components")]
        [SerializeField] private Transform effectsHolder;
        [SerializeField] protected UnitFeedbackHandler unitFeedbackHandler;
        [SerializeField] private bool enableUnitEffectsJoystickInput;
        [SerializeField, ShowIf("enableUnitEffectsJoystickInput")] protected UnitEffectsJoystickInput unitEffectsJoystickInput;

        [Header("Effects")]
        [SerializeField] protected EffectsList effectsList;

        [Header("Player Run Data")]
        [SerializeField] protected PlayerRunData playerRunData;

        /// <summary>
        /// Found once in Awake and resized by CheckEffectInstancesAmountAdjustSizes, so it must
        /// exist among the children before any effect is added or removed.
        /// </summary>
        private GridLayoutGroup gridLayoutGroup;

        #region // --------------------  PUBLIC VARIABLES  -------------------- //

        /// <summary>
        /// When filled through AddEffect this holds at most one instance per Effect, because an
        /// existing instance is increased instead of a second one being added; lookups below return
        /// the first match.
        /// </summary>
        public List<EffectInstance> activeEffectsList = new();
        public UnitFeedbackHandler UnitFeedbackHandler => unitFeedbackHandler;

        #endregion


        #region // --------------------  Awake  -------------------- //

        private void Awake()
        {
            gridLayoutGroup = GetComponentInChildren<GridLayoutGroup>();
        }

        #endregion


        #region // --------------------  Callback methods  -------------------- //

        /// <summary>
        /// Results are collected in a list rather than chained with ||, so every check runs even
        /// after an earlier one fires; returns true if any effect triggered.
        /// </summary>
        public virtual bool OnBeforeDrawDicePhaseEffects()
        {
            List<bool> triggeredEffects = new();

            triggeredEffects.Add(IsEffectActiveRemoveEffect(effectsList.IncorruptibleEffect, true));

            // While the turn counter is 1 or less, Barrier and the light shield are left
            // untouched; from the second turn on they are worn down here.
            if (playerRunData.CurrentBattle.BattleTurnCounter > 1)
            {
                triggeredEffects.Add(IsEffectActiveAndDecreaseEffect(effectsList.BarrierEffect, 1, true, true));
                triggeredEffects.Add(RemoveLightShield());
            }

            triggeredEffects.Add(IsEffectActiveWithActivation(effectsList.SafeguardEffect, true, true));
            triggeredEffects.Add(IsEffectActiveWithActivation(effectsList.DisorderedNextTurnEffect, true, true));

            return triggeredEffects.Contains(true);
        }

        /// <summary>
        /// On units that are not PlayerEffects, an active Fortify absorbs this step: Fortify drops
        /// by 1 and Light Shield stays. Otherwise Light Shield is removed outright. Returns true
        /// only when Light Shield was removed, so a Fortify decrease alone returns false.
        /// </summary>
        public virtual bool RemoveLightShield()
        {
            List<bool> triggeredEffects = new();

            bool isPlayerEffects = this is not PlayerEffects;
            bool isFortifyActiveAndDecreased = false;

            if (isPlayerEffects)
            {
                if (IsEffectActiveAndDecreaseEffect(effectsList.FortifyEffect, 1, true, true))
                {
                    isFortifyActiveAndDecreased = true;
                }
            }

            
            if (!isFortifyActiveAndDecreased)
            {
                triggeredEffects.Add(IsEffectActiveRemoveEffect(effectsList.LightShieldEffect, true));
            }

            return triggeredEffects.Contains(true);
        }

        /// <summary>
        /// Both activations run with activateFeedback false, so no popup is queued here; any
        /// feedback comes from the effects themselves.
        /// </summary>
        public virtual bool OnStartTurnEffects()
        {
            List<bool> triggeredEffects = new();

            triggeredEffects.Add(IsEffectActiveWithActivation(effectsList.RuinEffect, false, true));
            triggeredEffects.Add(IsEffectActiveWithActivation(effectsList.NefariousPulseEffect, false, true));

            return triggeredEffects.Contains(true);
        }

        public virtual void OnStartTurnDecreaseEffects()
        {

        }

        public virtual bool OnEndTurnEffects()
        {
            List<bool> triggeredEffects = new();

            triggeredEffects.Add(IsEffectActiveWithActivation(effectsList.AfflictionEffect, false, true));

            // Relief is not activated at end of turn for CorruptedAnimalEffects units.
            if (this is not CorruptedAnimalEffects)
            {
                triggeredEffects.Add(IsEffectActiveWithActivation(effectsList.ReliefEffect, false, true));
            }

            triggeredEffects.Add(IsEffectActiveWithActivation(effectsList.AgonyEffect, false, true));
            triggeredEffects.Add(IsEffectActiveWithActivation(effectsList.HammerheadWillEffect, true, true));

            return triggeredEffects.Contains(true);
        }

        /// <summary>
        /// The base class has nothing to decrease at end of turn; overriding classes return whether
        /// anything changed.
        /// </summary>
        public virtual bool OnEndTurnDecreaseEffects()
        {
            return false;
        }

        public virtual void OnStartPlayerTurn() { }

        /// <summary>
        /// Electrostatic Field loses one stack each time the corrupt player state starts; if it is
        /// absent, DecreaseEffect only logs.
        /// </summary>
        public virtual void OnStartCorruptPlayerState()
        {
            DecreaseEffect(effectsList.ElectrostaticFieldEffect, 1);
        }

        public virtual void OnEndCorruptPlayerState() { }

        /// <summary>
        /// Smoke Bomb and Disoriented tick down by 1 once every unit has taken its turn.
        /// </summary>
        public virtual void OnEndOfAllTurns()
        {
            DecreaseEffect(effectsList.SmokeBombEffect, 1);
            DecreaseEffect(effectsList.DisorientedEffect, 1);
        }


        public virtual void OnPurifyEffects(float currentCorruption, GameObject source, int purifyAmount)
        {

        }

        /// <summary>
        /// Vendetta is always checked and Vorpal Plate only when a source exists. Corrupted Bubble
        /// is first looked up silently, then fires only if CheckVortexBubbleEffect accepts this
        /// corruptAmount.
        /// </summary>
        public virtual void OnCorruptEffects(GameObject source, int corruptAmount)
        {
            IsEffectActiveWithActivation(effectsList.VendettaEffect, true, true);

            if (source != null)
            {
                IsEffectActiveWithActivationWithSource(effectsList.VorpalPlateEffect, source, false, true);
            }

            if (IsEffectActive(effectsList.CorruptedBubbleEffect, false))
            {
                if (effectsList.CorruptedBubbleEffect.CheckVortexBubbleEffect(corruptAmount))
                {
                    IsEffectActiveWithActivation(effectsList.CorruptedBubbleEffect, false, false);
                }
            }
        }

        /// <summary>
        /// Scarlet Sigil is applied with the dice before its action is cast;
        /// ActivateDiceSpecificEffects applies it to every matching instance.
        /// </summary>
        public void OnSpecificDiceCastedBeforeActionCasted(Dice dice)
        {
            ActivateDiceSpecificEffects(effectsList.ScarletSigilEffect, dice);
        }

        public virtual void OnSpecificDiceCasted(Dice dice) { }

        #endregion


        #region // --------------------  Is methods for Unit Effects  -------------------- //

        public bool IsMinimizeActive()
        {
            return IsEffectActive(effectsList.MinimizeEffect, false);
        }

        /// <summary>
        /// The IsEffectActive call only plays the Minimize popup; the decrease then removes one
        /// stack and returns whether Minimize was present.
        /// </summary>
        public bool IsMinimizeEffectActiveAndDecreaseEffect()
        {
            IsEffectActive(effectsList.MinimizeEffect, true);

            return IsEffectActiveAndDecreaseEffect(effectsList.MinimizeEffect, 1, true);
        }


        public bool IsCorruptedEnhanceActive()
        {
            return IsEffectActive(effectsList.CorruptedEnhanceEffect, false);
        }

        public CorruptedEnhanceEffect GetCorruptedEnhanceEffect()
        {
            return effectsList.CorruptedEnhanceEffect;
        }

        /// <summary>
        /// Same pattern as Minimize: popup first, then one stack removed; returns whether the
        /// effect was present.
        /// </summary>
        public bool IsCorruptedEnhanceActiveAndDecreaseEffect()
        {
            IsEffectActive(effectsList.CorruptedEnhanceEffect, true);

            return IsEffectActiveAndDecreaseEffect(effectsList.CorruptedEnhanceEffect, 1, true);
        }

        /// <summary>
        /// Unlike the neighbouring checks, this one plays the Disoriented popup when the effect is
        /// present.
        /// </summary>
        public bool IsDisoriented()
        {
            return IsEffectActive(effectsList.DisorientedEffect);
        }

        /// <summary>
        /// Delegates to the Disoriented effect asset; this does not check whether the unit actually
        /// has the effect.
        /// </summary>
        public Dice RandomizeValue(Dice dice)
        {
            return effectsList.DisorientedEffect.RandomizeValue(dice);
        }

        public bool IsHypersensitiveAuraEffectActive()
        {
            return IsEffectActive(effectsList.HypersensitiveAuraEffect, false);
        }

        public bool IsElectrostaticField()
        {
            return IsEffectActive(effectsList.ElectrostaticFieldEffect, false);
        }

        public bool IsHornetDust()
        {
            return IsEffectActive(effectsList.HornetDustEffect, false);
        }

        /// <summary>
        /// Returns 0 when Hornet Dust is absent; when present it also queues its popup, since
        /// activateFeedback defaults to true.
        /// </summary>
        public int IsHornetDustGetAmount()
        {
            return IsEffectActiveGetAmount(effectsList.HornetDustEffect);
        }


        public int IsAfflictionActiveGetAmount()
        {
            return IsEffectActiveGetAmount(effectsList.AfflictionEffect, false);
        }

        /// <summary>
        /// When Affliction is active, its VFX is moved into the shared Relief/Affliction
        /// arrangement on this unit; returns whether that happened.
        /// </summary>
        public bool IsAfflictionActiveSetReliefAndAfflictionActivePosition()
        {
            if (IsEffectActive(effectsList.AfflictionEffect, false))
            {
                Debug.Log("here2");
                effectsList.AfflictionEffect.SetReliefAndAfflictionActivePosition(this.gameObject);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Puts the Affliction VFX back at local x 0 after the arrangement above; does nothing if
        /// Affliction is gone.
        /// </summary>
        public void IsAfflictionActiveResetPosition()
        {
            if (IsEffectActive(effectsList.AfflictionEffect, false))
            {
                effectsList.AfflictionEffect.SetVFXLocalXPosition(this.gameObject, 0);
            }
        }

        /// <summary>
        /// Mirror of the Affliction version, for Relief.
        /// </summary>
        public bool IsReliefActiveSetReliefAndAfflictionActivePosition()
        {
            if (IsEffectActive(effectsList.ReliefEffect, false))
            {
                effectsList.ReliefEffect.SetReliefAndAfflictionActivePosition(this.gameObject);

                return true;
            }

            return false;
        }

        public void IsReliefActiveResetPosition()
        {
            if (IsEffectActive(effectsList.ReliefEffect, false))
            {
                effectsList.ReliefEffect.SetVFXLocalXPosition(this.gameObject, 0);
            }
        }

        public int IsFissionExpertiseGetAmount()
        {
            return IsEffectActiveGetAmount(effectsList.FissionExpertiseEffect);
        }

        #endregion


        #region // --------------------  Augment callbacks  -------------------- //

        /// <summary>
        /// Base no-op hooks for augment value modifiers; subclasses that support augments override
        /// them.
        /// </summary>
        public virtual void ToggleActionValueModifier(ActionValueModifier actionValueModifier) { }

        public virtual void UpdateActionValueModifier() { }

        #endregion


        #region // --------------------  Logic methods for Unit Effects  -------------------- //

        /// <summary>
        /// Returns early without adding anything when a matching protective effect absorbs the new
        /// effect. Otherwise it stacks onto the existing instance or creates a new pooled one.
        /// renderLayer and source are passed through to the instance.
        /// </summary>
        public virtual void AddEffect(Effect effect, int effectAmount, bool effectFeedback = true, bool callEffectsCallbacks = true, GameObject source = null, bool gainingEffectVFXAndSFX = true, int renderLayer = -1)
        {
            // An effect flagged PROTECTION is cancelled if Protection is active: Protection is
            // activated with feedback and the new effect is dropped. HOLLOWSKIN works the same way
            // with Hollow Skin. Effects with neither flag skip both checks.
            if (effect.NegatableByEffectEnum == ProtectionHollowSkinEnum.PROTECTION)
            {
                if (IsEffectActiveWithActivation(effectsList.ProtectionEffect, true, true))
                {
                    return;
                }
            }
            else if (effect.NegatableByEffectEnum == ProtectionHollowSkinEnum.HOLLOWSKIN)
            {
                if (IsEffectActiveWithActivation(effectsList.HollowSkinEffect, true, true))
                {
                    return;
                }
            }

            EffectInstance effectInstance = IsEffectActiveGetEffectInstance(effect);

            if (effectInstance != null)
            {
                // An amount of NO_VALUE never shows the increase popup, whatever effectFeedback
                // says.
                bool noValue = effectAmount == EffectsValues.NO_VALUE;
                IncreaseEffect(effectInstance, effectAmount, source, noValue ? false : effectFeedback, callEffectsCallbacks, gainingEffectVFXAndSFX);
            }
            else
            {
                // The new instance is added to the list and the grid is resized before Initialize
                // runs, so any callbacks Initialize triggers already see it as active.
                effectInstance = ReferenceSingleton<PoolHandler>.Instance.GetObject(effectInstancePrefab.name, effectsHolder).GetComponent<EffectInstance>();
                activeEffectsList.Add(effectInstance);

                CheckEffectInstancesAmountAdjustSizes();

                if (effectFeedback)
                {
                    // playInstantSFX is true here, so the gain sound plays immediately and only
                    // the popup waits in the queue.
                    unitFeedbackHandler.EnqueueEffectFeedbackAndPlay(effect, effectAmount, gainingEffectVFXAndSFX, true);
                }

                effectInstance.Initialize(effect, effectAmount, gameObject, source, effectFeedback, callEffectsCallbacks, gainingEffectVFXAndSFX, renderLayer);
            }
        }

        /// <summary>
        /// Chooses the icon layout from the number of active instances: 0 to 8 gives 53 px cells, 9
        /// or 10 gives 48, exactly 11 gives 38. With 12 or more no branch matches, so the grid
        /// keeps its previous settings.
        /// </summary>
        private void CheckEffectInstancesAmountAdjustSizes()
        {

            // ---- change sizes depending if can change shape
            if (activeEffectsList.Count == 11)
            {
                gridLayoutGroup.cellSize = 38 * Vector2.one;
                gridLayoutGroup.spacing = new Vector2(3, 4);
                gridLayoutGroup.padding.top = -2;
            }
            else if (activeEffectsList.Count >= 9 && activeEffectsList.Count <= 10)
            {
                gridLayoutGroup.cellSize = 48 * Vector2.one;
                gridLayoutGroup.spacing = new Vector2(2, -2);
                gridLayoutGroup.padding.top = 3;
            }
            else if (activeEffectsList.Count < 9)
            {
                gridLayoutGroup.cellSize = 53 * Vector2.one;
                gridLayoutGroup.spacing = new Vector2(0, -4);
                gridLayoutGroup.padding.top = 5;
            }

        }

        // We can make it more complex and summable for the feedback but for the moment the feedback will for the amount to which is increased and not the full amount
        private void IncreaseEffect(EffectInstance effectInstance, int amount, GameObject source, bool effectFeedback, bool callEffectsCallbacks, bool gainingEffectVFXAndSFX)
        {
            // Popups here show the amount added, e.g. +2, not the new total.
            if (effectFeedback)
            {
                unitFeedbackHandler.EnqueueIncreaseDecreaseEffectFeedbackAndPlay(effectInstance.Effect, amount, gainingEffectVFXAndSFX);
            }

            effectInstance.IncreaseEffect(amount, source, callEffectsCallbacks, gainingEffectVFXAndSFX);
        }

        /// <summary>
        /// An amount of 0 is ignored with a log. A missing effect is only logged, so callers can
        /// decrease unconditionally.
        /// </summary>
        public void DecreaseEffect(Effect effect, int amount, bool activateFeedback = true)
        {
            if (amount == 0)
            {
                Debug.Log("UNIT EFFECT " + gameObject.name + ": Trying to decrease effect: " + effect.name + " by 0", gameObject);
                return;
            }

            EffectInstance effectInstance = IsEffectActiveGetEffectInstance(effect);

            if (effectInstance != null)
            {
                DecreaseEffect(effectInstance, amount, activateFeedback);
            }
            else
            {
                Debug.Log("UNIT EFFECT " + gameObject.name + ": Effect instance null, trying to decrease effect " + effect.name + " by " + amount, gameObject);
            }
        }

        public void DecreaseEffect(EffectInstance effectInstance, int amount, bool activateFeedback = true, bool removeOnZero = true)
        {
            // Amounts at or above INFINITY are never decreased.
            if (effectInstance.EffectAmount >= EffectsValues.INFINITY)
            {
                return;
            }

            // Parsed as (stays above zero AND feedback) OR (removeOnZero false AND feedback).
            // Example: 3 stacks minus 1 leaves 2, so a -1 popup is queued. 3 minus 3 leaves 0, so
            // no decrease popup is queued here when removeOnZero is true. Both branches pass the
            // same flags to the instance.
            if (effectInstance.EffectAmount - amount > 0 && activateFeedback || !removeOnZero && activateFeedback)
            {
                unitFeedbackHandler.EnqueueIncreaseDecreaseEffectFeedbackAndPlay(effectInstance.Effect, -amount, false);
                effectInstance.DecreaseEffect(amount, activateFeedback, removeOnZero);
            }
            else
            {
                effectInstance.DecreaseEffect(amount, activateFeedback, removeOnZero);
            }
        }

        /// <summary>
        /// Instances no longer in the list return immediately, so a second removal of the same
        /// instance does nothing.
        /// </summary>
        public void RemoveEffect(EffectInstance effectInstance, bool activateFeedback = true)
        {
            if (!activeEffectsList.Contains(effectInstance))
            {
                return;
            }

            if (activateFeedback)
            {
                // The instance is pooled and the Effect is notified before the remove popup is
                // queued.
                RemoveEffect(effectInstance);
                unitFeedbackHandler.EnqueueRemoveEffectFeedbackAndPlay(effectInstance.Effect, effectInstance.EffectAmount);
            }
            else
            {
                RemoveEffect(effectInstance);
            }
        }

        /// <summary>
        /// Order: return to the pool, drop from the list, resize the grid, then pass the Effect
        /// asset the amount held and this unit through Effect.RemoveEffect.
        /// </summary>
        private void RemoveEffect(EffectInstance effectInstance)
        {
            ReferenceSingleton<PoolHandler>.Instance.StoreObject(effectInstance.gameObject);
            activeEffectsList.Remove(effectInstance);

            CheckEffectInstancesAmountAdjustSizes();

            effectInstance.Effect.RemoveEffect(effectInstance.EffectAmount, gameObject);
        }

        /// <summary>
        /// Same as RemoveEffect but without the Effect.RemoveEffect notification; subclasses use it
        /// for removals that must not trigger effect logic.
        /// </summary>
        protected void RemoveEffectWithoutCallbacks(EffectInstance effectInstance)
        {
            ReferenceSingleton<PoolHandler>.Instance.StoreObject(effectInstance.gameObject);
            activeEffectsList.Remove(effectInstance);

            CheckEffectInstancesAmountAdjustSizes();
        }

        public void RemoveEffect(Effect effect, bool activateFeedback = true)
        {
            EffectInstance effectInstance = IsEffectActiveGetEffectInstance(effect);

            if (effectInstance != null)
            {
                RemoveEffect(effectInstance, activateFeedback);    
            }
        }

        /// <summary>
        /// Walks backwards because each removal shrinks the list; a forward index would skip
        /// entries.
        /// </summary>
        public void RemoveAllEffectsWithCallbacks()
        {
            for (int i = activeEffectsList.Count - 1; i >= 0; i--)
            {
                RemoveEffect(activeEffectsList[i]);
            }
        }

        /// <summary>
        /// Only runs each effect's end-of-battle callback with its current amount; the instances
        /// stay in the list.
        /// </summary>
        public void ActivateOnRemoveEffectEndOfBattleCallback()
        {
            for (int i = activeEffectsList.Count - 1; i >= 0; i--)
            {
                EffectInstance effectInstance = activeEffectsList[i];
                effectInstance.Effect.OnRemoveEffectEndOfBattle(effectInstance.EffectAmount, gameObject);
            }
        }

        /// <summary>
        /// Clears each effect's constant VFX on this unit but keeps every instance active.
        /// </summary>
        public void RemoveAllEffectsVFX()
        {
            for (int i = activeEffectsList.Count - 1; i >= 0; i--)
            {
                activeEffectsList[i].Effect.RemoveConstantVFX(gameObject);
            }
        }

        public void RemoveAllEffectWithoutCallbacks()
        {
            for (int i = activeEffectsList.Count - 1; i >= 0; i--)
            {
                EffectInstance effectInstance = activeEffectsList[i];
                RemoveEffectWithoutCallbacks(effectInstance);
            }
        }

        /// <summary>
        /// Matches by Effect reference and returns the first hit, or null when the effect is
        /// absent.
        /// </summary>
        public EffectInstance IsEffectActiveGetEffectInstance(Effect effect)
        {
            for (int i = 0; i < activeEffectsList.Count; i++)
            {
                if (activeEffectsList[i].Effect == effect)
                {
                    return activeEffectsList[i];
                }
            }

            return null;
        }

        /// <summary>
        /// With feedback on, appendOnList picks between a queued popup and one spawned immediately,
        /// outside the queue's timing.
        /// </summary>
        public bool IsEffectActive(Effect effect, bool activateFeedback = true, bool appendOnList = true)
        {
            for (int i = 0; i < activeEffectsList.Count; i++)
            {
                if (activeEffectsList[i].Effect == effect)
                {
                    if (activateFeedback)
                    {
                        if (appendOnList)
                        {
                            unitFeedbackHandler.EnqueueEffectFeedbackAndPlay(effect, 0);
                        }
                        else
                        {
                            unitFeedbackHandler.PlayFeedbackNotEnqueuing(effect);
                        }
                    }

                    return true;
                }
            }

            return false;
        }

        public bool IsEffectActiveWithActivation(Effect effect, bool activateFeedback = true, bool updateAmount = true)
        {
            for (int i = 0; i < activeEffectsList.Count; i++)
            {
                if(activeEffectsList[i] == null)
                {
                    Debug.Log("-------------IsEffectActiveWithActivation activeEffectsList[i] IS NULL-------------");
                }

                if (activeEffectsList[i].Effect == effect)
                {
                    if (activateFeedback)
                    {
                        unitFeedbackHandler.EnqueueEffectFeedbackAndPlay(effect, 0);
                    }

                    // updateAmount is passed to the instance, which decides how activation changes
                    // its amount.
                    activeEffectsList[i].ActivateEffect(updateAmount);
                    return true;
                }
            }

            return false;
        }

        public bool IsEffectActiveWithActivationWithSource(Effect effect, GameObject source, bool activateFeedback = true, bool updateAmount = true)
        {
            for (int i = 0; i < activeEffectsList.Count; i++)
            {
                if (activeEffectsList[i].Effect == effect)
                {
                    if (activateFeedback)
                    {
                        unitFeedbackHandler.EnqueueEffectFeedbackAndPlay(effect, 0);
                    }

                    activeEffectsList[i].ActivateEffectWithSource(source, updateAmount);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Same lookup and feedback as IsEffectActiveWithActivation, but calls the instance's
        /// optional activation path.
        /// </summary>
        public bool IsEffectActiveWithOptionalActivation(Effect effect, bool activateFeedback = true, bool updateAmount = true)
        {
            for (int i = 0; i < activeEffectsList.Count; i++)
            {
                if (activeEffectsList[i].Effect == effect)
                {
                    if (activateFeedback)
                    {
                        unitFeedbackHandler.EnqueueEffectFeedbackAndPlay(effect, 0);
                    }

                    activeEffectsList[i].OptionalActivateEffect(updateAmount);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns 0 when the effect is absent.
        /// </summary>
        public int IsEffectActiveGetAmount(Effect effect, bool activateFeedback = true)
        {
            for (int i = 0; i < activeEffectsList.Count; i++)
            {
                if (activeEffectsList[i].Effect == effect)
                {
                    if (activateFeedback)
                    {
                        unitFeedbackHandler.EnqueueEffectFeedbackAndPlay(effect, 0);
                    }

                    return activeEffectsList[i].EffectAmount;
                }
            }

            return 0;
        }

        /// <summary>
        /// Returns true whenever the effect is present, even if the decrease changes nothing (e.g.
        /// an INFINITY amount).
        /// </summary>
        public bool IsEffectActiveAndDecreaseEffect(Effect effect, int amount, bool activateFeedback = true, bool removeOnZero = true)
        {
            for (int i = 0; i < activeEffectsList.Count; i++)
            {
                if (activeEffectsList[i].Effect == effect)
                {
                    DecreaseEffect(activeEffectsList[i], amount, activateFeedback, removeOnZero);
                    return true;
                }
            }

            return false;
        }

        public bool IsEffectActiveAndDecreaseEffectByHalf(Effect effect, bool activateFeedback = true, bool removeOnZero = true)
        {
            for (int i = 0; i < activeEffectsList.Count; i++)
            {
                if (activeEffectsList[i].Effect == effect)
                {
                    // Halves rounding up: 5 stacks gives ceil(2.5) = 3 removed, leaving 2; 1 stack
                    // removes 1.
                    int amount = Mathf.CeilToInt(activeEffectsList[i].EffectAmount / 2f);
                    DecreaseEffect(activeEffectsList[i], amount, activateFeedback, removeOnZero);
                    return true;
                }
            }

            return false;
        }


        public int IsEffectActiveGetAmountAndDecreaseEffect(Effect effect, int amount, bool activateFeedback = true)
        {
            for (int i = 0; i < activeEffectsList.Count; i++)
            {
                if (activeEffectsList[i].Effect == effect)
                {
                    // The amount is read before decreasing, so 4 stacks decreased by 1 returns 4.
                    int effectAmount = activeEffectsList[i].EffectAmount;
                    DecreaseEffect(activeEffectsList[i], amount, activateFeedback);

                    return effectAmount;
                }
            }

            return 0;
        }

        public int IsEffectActiveGetAmountAndRemoveEffect(Effect effect, bool activateFeedback = true)
        {
            for (int i = 0; i < activeEffectsList.Count; i++)
            {
                if (activeEffectsList[i].Effect == effect)
                {
                    EffectInstance effectInstance = activeEffectsList[i];
                    // Read before removal, because the instance goes back to the pool.
                    int effectAmount = effectInstance.EffectAmount;
                    RemoveEffect(effectInstance, activateFeedback);

                    return effectAmount;
                }
            }

            return 0;
        }

        public bool IsEffectActiveRemoveEffect(Effect effect, bool activateFeedback = true)
        {
            for (int i = 0; i < activeEffectsList.Count; i++)
            {
                if (activeEffectsList[i].Effect == effect)
                {
                    EffectInstance effectInstance = activeEffectsList[i];
                    RemoveEffect(effectInstance, activateFeedback);

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Unlike the other lookups, this does not stop at the first match; every matching instance
        /// receives the dice.
        /// </summary>
        public void ActivateDiceSpecificEffects(Effect effect, Dice dice)
        {
            for (int i = 0; i < activeEffectsList.Count; i++)
            {
                if (activeEffectsList[i].Effect == effect)
                {
                    activeEffectsList[i].ActivateEffectWithSpecificDice(dice);
                }
            }
        }

        /// <summary>
        /// Same pattern as IsEffectActiveWithActivation, forwarding the purify amount and source to
        /// the instance.
        /// </summary>
        public bool IsEffectActiveWithActivationWithPurifyAmount(Effect effect, int purifyAmount, GameObject source, bool activateFeedback = true, bool updateAmount = true)
        {
            for (int i = 0; i < activeEffectsList.Count; i++)
            {
                if (activeEffectsList[i].Effect == effect)
                {
                    if (activateFeedback)
                    {
                        unitFeedbackHandler.EnqueueEffectFeedbackAndPlay(effect, 0);
                    }

                    activeEffectsList[i].ActivateEffectWithPurifyAmount(purifyAmount, source, updateAmount);
                    return true;
                }
            }

            return false;
        }
        #endregion

    }
}
