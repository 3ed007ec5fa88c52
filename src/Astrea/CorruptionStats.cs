/*
 * Tracks a unit's corruption and applies purify hits (which lower it) and corrupt hits (which
 * raise it), each passed through a fixed chain of effect, omen and aura modifiers. Every hit
 * changes currentCorruption at once without clamping, records the pre-batch value once, and queues
 * a feedback popup. Two coroutines then run after a number of frames set by BattleHandler. One
 * clamps the value and reports whether the batch purified or corrupted on balance; the other plays
 * the queued popups, alternating sides. The batch flags, the snapshot and the popup list are
 * shared state that these coroutines reset, so hits landing within the wait window form one batch.
 * Subclasses plug in through the virtual hooks for extra modifiers, clamping and batch outcomes.
 */
#region

using System.Collections;
using System.Collections.Generic;
using Astrea.BattleActions;
using Astrea.Models.Achievements;
using Astrea.Models.Effects;
using Astrea.Models.Effects.UnityObjects;
using Astrea.Models.Events;
using Astrea.UI.FeedbackTexts;
using GalreNia;
using NaughtyAttributes;
using UnityEngine;

#endregion

namespace Astrea
{
    /// <summary>
    /// Base corruption component; PlayerCorruptionStats is checked for by type in several places to
    /// switch on player-only rules such as no dodging, the final player omen modifier and light
    /// shield passthrough.
    /// </summary>
    public class CorruptionStats : MonoBehaviour
    {
        /// <summary>
        /// Source of the shared effect definitions; unitEffects is queried with these to read and
        /// consume this unit's stacks.
        /// </summary>
        [Header("Effects")]
        [SerializeField] protected EffectsList effectsList;

        [Header("Components")]
        [SerializeField] protected SpriteControl spriteControl;
        [SerializeField] protected UnitEffects unitEffects;

        /// <summary>
        /// Omen handlers that Purify and Corrupt consult at fixed points in their modifier chains.
        /// </summary>
        [Header("Omens")]
        [SerializeField] protected PurifyOmensHandler purifyOmensHandler;
        [SerializeField] protected CellariusOmensHandler cellariusOmensHandler;
        [SerializeField] protected MiscOmensHandler miscOmensHandler;

        [Header("VFX")]
        [SerializeField]
        private GameObject purifyCorruptFeedbackPrefab;

        [SerializeField]
        private GameObject blockedFeedbackPrefab;

        [Header("SFX")]
        [SerializeField]
        private PurifyAction purifyAction;

        [SerializeField] private CorruptAction corruptAction;

        /// <summary>
        /// NaughtyAttributes HideIf hides these two fields in the inspector while companionReward
        /// is ticked; Purify still reads both whenever the amount is positive.
        /// </summary>
        [Header("Achievement")]
        [SerializeField]
        [HideIf("companionReward")]
        private AchievementData heavyPurgerAchievementData;

        [SerializeField]
        [HideIf("companionReward")]
        protected PlayerData playerData;

        /// <summary>
        /// Counted on every purify and corrupt to find how many hypersensitive auras are active.
        /// </summary>
        [Header("Hypersensitive Aura")]
        [SerializeField]
        private CurrentActiveUnits currentActiveUnits;

        [Header("Debug")]
        [SerializeField] protected bool verbose;

        [Header("Companion Reward")]
        [SerializeField]
        private bool companionReward;

        /// <summary>
        /// Shown read-only in the inspector but not serialized. Between a hit and the delayed
        /// UpdateCorruption it is unclamped, so it can briefly sit below 0 or above maxCorruption.
        /// </summary>
        [ShowNonSerializedField]
        protected float currentCorruption;

        protected float maxCorruption;

        /// <summary>
        /// Guards oldCorruption so that only the first hit of a batch takes the snapshot; it is
        /// cleared when UpdateCorruptionDelay finishes.
        /// </summary>
        private bool oldCorruptionRegistered;
        /// <summary>
        /// Corruption value from before the first hit of the current batch, compared with the
        /// clamped result to pick the batch outcome.
        /// </summary>
        protected float oldCorruption;

        /// <summary>
        /// Non-null while a popup playback coroutine is queued or running, so later hits only add
        /// to the list instead of starting another playback.
        /// </summary>
        protected Coroutine spawnFeedbackCoroutine;
        private Coroutine updateCorruptionDelayCoroutine;

        /// <summary>
        /// Set by any positive hit in the batch; used only to break a tie when the net change is
        /// zero.
        /// </summary>
        private bool corrupted;
        private bool purified;

        /// <summary>
        /// Queued popup spawns, each waiting for the side it should fly towards; filled by hits and
        /// block checks and cleared after playback.
        /// </summary>
        private readonly List<System.Action<FeedbackDirectionEnum>> feedbacksActionList = new();

        public float CurrentCorruption => currentCorruption;
        public float MaxCorruption => maxCorruption;

        /// <summary>
        /// Returns the final purify amount. A returned -1 means the hit was skipped, and
        /// INFINITY_PURIFY is returned for the ELDRITCHCONNECTIONINFINITY modifier. Zero or
        /// positive amounts run, in order, through Minimize, target omens, the subclass hook,
        /// Hornet Dust, the player omen, Serenity, auras, the final player omen and then defenses.
        /// </summary>
        public virtual int Purify(int amount, GameObject source = null,
            CorruptionPurifyModifierEnum corruptionPurifyModifierEnum = CorruptionPurifyModifierEnum.NONE,
            bool playSFX = false)
        {
            // An incoming -1 skips every modifier and the corruption change, but effect callbacks
            // below still run with -1.
            if (amount != -1)
            {
                amount = CheckMinimize(amount, source);

                // CheckMinimize only ever returns 1 or the original value, so a -1 stays skipped
                // here unless the infinity modifier forces the branch.
                if (amount > -1 || corruptionPurifyModifierEnum == CorruptionPurifyModifierEnum.ELDRITCHCONNECTIONINFINITY)
                {
                    if (corruptionPurifyModifierEnum == CorruptionPurifyModifierEnum.ELDRITCHCONNECTIONINFINITY)
                    {
                        // The infinity modifier starts the chain from a fixed 9999, whatever
                        // amount was passed in.
                        amount = 9999;
                    }

                    // Omens interactions affecting the targets receiving this purify
                    amount = purifyOmensHandler.OnAnyTargetReceivePurifyModifiers(amount);

                    // Omens interactions affecting the targets receiving this purify, after minimize modifier
                    amount = GetAfterMinimizePurifyModifier(amount, source);

                    // Checks if source is player and increases the purify amount based on active Hornet Dust effects.
                    if (ReferenceSingleton<BattleHandler>.Instance.IsSourcePlayer(source))
                    {
                        // Check if there are more than 1 Hornet effects (shred the other one)
                        if (!unitEffects.IsHornetDust())
                        {
                            effectsList.HornetDustEffect.CheckIfAnotherEnemyIsHornetDustAndRemoveIt(gameObject);
                        }

                        int hornetEffectDustPurifyAmount = unitEffects.IsHornetDustGetAmount();
                        // The Hornet Dust bonus is added only when the player is the source, and
                        // after the Hornet check above has run.
                        amount += hornetEffectDustPurifyAmount;
                    }

                    // Omen interactions affecting the player that will deal the Purify
                    // Omens that will modify the purify damage when its the first purify on the target
                    if (ReferenceSingleton<BattleHandler>.Instance.IsSourcePlayer(source))
                    {
                        amount = purifyOmensHandler.OnPlayerDealPurifyOnTargetModifier(amount, gameObject);
                    }

                    // If Serenity active, increase the purified amount based on Serenity effect. After player main attack damage change
                    int serenityEffectAmount = unitEffects.IsEffectActiveGetAmount(effectsList.SerenityEffect);
                    // Serenity is added for any source, after the player omen modifier and before
                    // the aura multiplier, so auras also double this bonus.
                    amount += serenityEffectAmount;

                    // Check hypersensitive aura
                    amount = CheckHypersensitiveAuraEffect(amount);

                    // Omen reactions to the player purifying targets, final modifiers
                    if (ReferenceSingleton<BattleHandler>.Instance.IsSourcePlayer(source))
                    {
                        amount = purifyOmensHandler.OnPlayerDealPurifyFinalModifier(amount);
                    }

                    if (corruptionPurifyModifierEnum !=
                        CorruptionPurifyModifierEnum.PIERCE) // Ignore this check if piercing
                    {
                        // The amount is kept from before the defenses so the difference can be
                        // shown as a blocked popup; PIERCE skips both the defenses and that popup.
                        int startingPurifyAmount = amount;
                        amount = GetPurifyAmountWithDefensiveModifiers(amount);
                        CheckPurifyBlockFeedback(amount, startingPurifyAmount);
                    }

                    // The snapshot must be taken before the change so oldCorruption holds the
                    // value from before the first hit of this batch.
                    RegisterOldCorruption();
                    // Purify is applied as a negative corruption change, and the base
                    // ChangeCurrentCorruption does not clamp it.
                    ChangeCurrentCorruption(-amount, corruptionPurifyModifierEnum);
                }

                // Special Omens
                if (ReferenceSingleton<BattleHandler>.Instance.IsSourcePlayer(source))
                {
                    // The helm omen receives 999 in place of INFINITY_PURIFY and the actual amount
                    // otherwise, including 0.
                    cellariusOmensHandler.ActivateAncientHelmOmen(amount == EffectsValues.INFINITY_PURIFY ? 999 : amount);
                }
            }

            // Runs for every call, even a skipped -1 or a fully blocked 0, with the corruption
            // value already changed.
            unitEffects.OnPurifyEffects(currentCorruption, source, amount);

            if (corruptionPurifyModifierEnum == CorruptionPurifyModifierEnum.ELDRITCHCONNECTIONINFINITY)
            {
                // Overwritten only after the effect callbacks, so achievements, popups and the
                // return value see INFINITY_PURIFY rather than the modified number.
                amount = EffectsValues.INFINITY_PURIFY;
            }

            // Only positive purifies or the infinity marker count toward achievements, set the
            // purified flag and queue a popup.
            if (amount > 0 || amount == EffectsValues.INFINITY_PURIFY)
            {
                playerData.CurrentCharacter.CharacterAchievement.OnUnitPurified(amount, source);

                if (amount >= heavyPurgerAchievementData.AchievementVariableAmount || amount == EffectsValues.INFINITY_PURIFY)
                {
                    heavyPurgerAchievementData.Unlock(true);
                }

                // Only positive amounts update the highest purification record, so an
                // INFINITY_PURIFY that is not positive would stop here.
                if (amount > 0)
                {
                    playerData.SetHighestPurification(amount);
                }

                if (playSFX)
                {
                    purifyAction.PlaySFX();
                }

                purified = true;

                // The amount is copied into a local so the queued closure shows the value as it
                // stands at this point.
                int feedbackAmount = amount;

                feedbacksActionList.Add(
                    (feedbackDirectionEnum) => { SpawnPurifyCorruptFeedback(true, feedbackAmount, feedbackDirectionEnum); });

                // If playback is already queued, this popup joins that run's list. The playback
                // loop re-reads the count, so entries added mid-run are still shown.
                if (spawnFeedbackCoroutine == null)
                {
                    spawnFeedbackCoroutine = ReferenceSingleton<CoroutineHandler>.Instance.StartCoroutine(
                        SpawnPurifyCorruptFeedbacks());
                }

                // One delayed update per batch: later hits only change currentCorruption, and the
                // running coroutine evaluates the combined result.
                if (updateCorruptionDelayCoroutine == null)
                {
                    updateCorruptionDelayCoroutine =
                        ReferenceSingleton<CoroutineHandler>.Instance.StartCoroutine(UpdateCorruptionDelay(
                            corruptionPurifyModifierEnum));
                }
            }

            DebugExtensions.DebugLogIfVerbose(name + ": purified by " + amount, verbose);
            return amount;
        }

        /// <summary>
        /// When the player is the source and has Minimize active, any purify becomes exactly 1
        /// before the other modifiers run, so later bonuses still add on top.
        /// </summary>
        private int CheckMinimize(int amount, GameObject source)
        {
            if (ReferenceSingleton<BattleHandler>.Instance.IsSourcePlayer(source) &&
                source.GetComponent<UnitEffects>().IsMinimizeActive())
            {
                return 1;
            }

            return amount;
        }

        /// <summary>
        /// Multiplies by 2 raised to the number of active auras. For example, an amount of 5 with
        /// two auras gives 5 * 4 = 20; with no auras the amount is returned unchanged.
        /// </summary>
        private int CheckHypersensitiveAuraEffect(int amount) // Hypersensitive Aura effect
        {
            int aurasActive = currentActiveUnits.IsHypersensitiveAuraEffectActiveGetAmount();
            if (aurasActive > 0)
            {
                // Mathf.Pow returns a float that is cast back to int before the multiply.
                return amount * (int)Mathf.Pow(2, aurasActive);
            }

            return amount;
        }

        /// <summary>
        /// Target-side reductions, in order: Thick Skin subtracts, floored at 0. Reinforced then
        /// absorbs the whole hit, or else Shadow Mantle subtracts whatever it returns. For example,
        /// 5 purify against Thick Skin 2 leaves 3.
        /// </summary>
        protected virtual int GetPurifyAmountWithDefensiveModifiers(int amount)
        {
            // Checks if the target has Thick Skin and decreases the purify amount
            int thickSkinEffectAmount = unitEffects.IsEffectActiveGetAmount(effectsList.ThickSkinEffect, true);
            // Thick Skin is read with the extra true flag and caps the result at 0, so 2 purify
            // against 4 Thick Skin gives 0 and skips the rest.
            amount = Mathf.Max(amount - thickSkinEffectAmount, 0);

            // Checks if purify amount is 0 and it cancels before.
            if (amount > 0)
            {
                // Checks if the target has Reinforced and prevents it from being purified
                int reinforcedEffectAmount = unitEffects.IsEffectActiveGetAmount(effectsList.ReinforcedEffect);
                if (reinforcedEffectAmount > 0)
                {
                    // If the Reinforced stacks are no more than the purify (for example 3 against
                    // 5), the effect goes through IsEffectActiveWithActivation; otherwise it loses
                    // a single stack. Either way the whole purify is absorbed.
                    if (reinforcedEffectAmount - amount <= 0)
                    {
                        unitEffects.IsEffectActiveWithActivation(effectsList.ReinforcedEffect, false);
                    }
                    else
                    {
                        unitEffects.DecreaseEffect(effectsList.ReinforcedEffect, 1);
                    }

                    amount = 0;
                }
                else
                {
                    // Checks if the target has Shadow Mantle to return purify damage as corruption
                    int shadowMantleEffectReturnCorruptionAmount =
                        unitEffects.IsEffectActiveGetAmountAndDecreaseEffect(effectsList.ShadowMantleEffect,
                            amount);
                    // Shadow Mantle is consumed against the amount, and the amount it returns is
                    // subtracted, floored at 0.
                    if (shadowMantleEffectReturnCorruptionAmount > 0)
                    {
                        amount = Mathf.Max(amount - shadowMantleEffectReturnCorruptionAmount, 0);
                    }
                }
            }

            return amount;
        }

        private void CheckPurifyBlockFeedback(int amount, int startingAmount)
        {
            // A popup appears only when defenses changed the amount; for example, 5 reduced to 3
            // queues a 2 blocked.
            if (amount != startingAmount)
            {
                int purifyBlockedAmount = startingAmount - amount;

                feedbacksActionList.Add((feedbackDirectionEnum) =>
                {
                    SpawnBlockFeedback(true, purifyBlockedAmount, feedbackDirectionEnum);
                });

                if (spawnFeedbackCoroutine == null)
                {
                    // This playback is started on this component, while the other popup paths use
                    // the shared CoroutineHandler.
                    spawnFeedbackCoroutine = StartCoroutine(SpawnPurifyCorruptFeedbacks());
                }
            }
        }

        /// <summary>
        /// Subclass hook that runs after Minimize and the target omen modifier and before Hornet
        /// Dust; the base returns the amount unchanged.
        /// </summary>
        protected virtual int GetAfterMinimizePurifyModifier(int amount, GameObject source)
        {
            return amount;
        }

        /// <summary>
        /// Takes the snapshot only once per batch, so a second hit before the delayed update keeps
        /// the first hit's starting value.
        /// </summary>
        private void RegisterOldCorruption()
        {
            if (!oldCorruptionRegistered)
            {
                oldCorruptionRegistered = true;
                oldCorruption = currentCorruption;
            }
        }

        /// <summary>
        /// Returns the final corruption amount, or -1 when the hit was dodged. Units other than the
        /// player first roll Smoke Bomb and then the normal dodge. Hits that land go through
        /// offensive modifiers, then defenses unless PIERCE, and then the player's final omen
        /// modifier.
        /// </summary>
        public virtual int Corrupt(int amount, GameObject source = null,
            CorruptionPurifyModifierEnum corruptionPurifyModifierEnum = CorruptionPurifyModifierEnum.NONE,
            bool playSFX = false)
        {
            // Only units other than the player can dodge.
            if (this is not PlayerCorruptionStats)
            {
                DodgeEffect dodgeEffect = effectsList.DodgeEffect;
                if (unitEffects.IsEffectActive(effectsList.SmokeBombEffect))
                {
                    // Smoke Bomb rolls with its own percentage and is given the modified amount,
                    // but the hit itself keeps the raw amount until the offensive modifiers run
                    // below.
                    if (dodgeEffect.CheckDodge(effectsList.SmokeBombEffect.DodgePercentage, unitEffects, false,
                            GetCorruptionWithOffensiveModifiers(amount, corruptionPurifyModifierEnum), source))
                    {
                        // A successful Smoke Bomb dodge goes through IsEffectActive with both
                        // flags true, and -1 marks the hit as dodged.
                        unitEffects.IsEffectActive(effectsList.SmokeBombEffect, true, true);
                        amount = -1;
                    }
                    else
                    {
                        // A failed Smoke Bomb roll still gets the normal Dodge check.
                        amount = CheckDodge(amount, corruptionPurifyModifierEnum, source);
                    }
                }
                else
                {
                    amount = CheckDodge(amount, corruptionPurifyModifierEnum, source);
                }
            }

            if (amount != -1)
            {
                // Offensive modifiers are applied only to hits that landed, and before the
                // defenses so that reductions act on the increased value.
                amount = GetCorruptionWithOffensiveModifiers(amount, corruptionPurifyModifierEnum);

                if (corruptionPurifyModifierEnum !=
                    CorruptionPurifyModifierEnum.PIERCE) // Ignore this check if piercing
                {
                    int startingCorruptionAmount = amount;
                    amount = GetCorruptionAmountWithDefensiveModifiers(amount, corruptionPurifyModifierEnum, source);

                    // Only a positive reduction queues a blocked popup and calls the
                    // OnCorruptionBlocked hook.
                    int corruptionBlockedAmount = startingCorruptionAmount - amount;
                    if (corruptionBlockedAmount > 0)
                    {
                        CheckCorruptionBlockFeedback(corruptionBlockedAmount);
                        OnCorruptionBlocked(corruptionBlockedAmount, source);
                    }
                }

                // Checks if it's the player and applies the modifier to them
                if (this is PlayerCorruptionStats)
                {
                    // The player's final omen modifier runs after all defenses, so it sees what
                    // actually got through.
                    amount = miscOmensHandler.OnPlayerCorruptedFinalModifier(amount);
                }

                RegisterOldCorruption();
                ChangeCurrentCorruption(amount, corruptionPurifyModifierEnum);
            }

            // Runs even for a dodged -1 or a fully blocked 0.
            unitEffects.OnCorruptEffects(source, amount);

            // Only positive corruption sets the corrupted flag, queues a popup and starts the
            // batch coroutines; as in Purify, one playback and one delayed update serve the whole
            // batch.
            if (amount > 0)
            {
                if (playSFX)
                {
                    corruptAction.PlaySFX();
                }

                corrupted = true;

                int feedbackAmount = amount;

                feedbacksActionList.Add(
                    (feedbackDirectionEnum) =>
                    {
                        SpawnPurifyCorruptFeedback(false, feedbackAmount, feedbackDirectionEnum);
                    });

                Debug.Log("spawnFeedbackCoroutine: " + spawnFeedbackCoroutine);

                if (spawnFeedbackCoroutine == null)
                {
                    spawnFeedbackCoroutine = ReferenceSingleton<CoroutineHandler>.Instance.StartCoroutine(
                        SpawnPurifyCorruptFeedbacks());
                }

                if (updateCorruptionDelayCoroutine == null)
                {
                    updateCorruptionDelayCoroutine =
                        ReferenceSingleton<CoroutineHandler>.Instance.StartCoroutine(UpdateCorruptionDelay(
                            corruptionPurifyModifierEnum));
                }
            }

            DebugExtensions.DebugLogIfVerbose(name + ": corrupted by " + amount, verbose);

            return amount;
        }

        /// <summary>
        /// ANOMALY and CANTBEINCREASEDCORRUPTION return the amount untouched. Otherwise Torment and
        /// Vendetta are added, then auras multiply, then the subclass hook runs, and Smoke Bomb
        /// doubles last. For example, 3 + 1 Torment + 0 Vendetta = 4, one aura gives 8, and Smoke
        /// Bomb gives 16.
        /// </summary>
        protected int GetCorruptionWithOffensiveModifiers(int amount, CorruptionPurifyModifierEnum corruptionPurifyModifierEnum)
        {
            if (corruptionPurifyModifierEnum == CorruptionPurifyModifierEnum.ANOMALY || corruptionPurifyModifierEnum == CorruptionPurifyModifierEnum.CANTBEINCREASEDCORRUPTION) return amount;
            
            // If Torment active, increase the corruption amount based on Torment effect
            int tormentEffectAmount = unitEffects.IsEffectActiveGetAmount(effectsList.TormentEffect);
            amount += tormentEffectAmount;

            // If Vendetta active, increase the corruption amount based on Vendetta effect
            int vendettaEffectAmount = unitEffects.IsEffectActiveGetAmount(effectsList.VendettaEffect);
            amount += vendettaEffectAmount;

            // Check hypersensitive aura
            amount = CheckHypersensitiveAuraEffect(amount);

            // Checks if player returns Omen corruption values
            amount = GetCorruptionAmountWithCorruptionIncreaseModifiers(amount);
            
            // Checks if smoke bomb is active on this unit
            if (unitEffects.IsEffectActive(effectsList.SmokeBombEffect))
            {
                // Smoke Bomb doubles the incoming corruption on this unit, even though it also
                // gives a dodge chance in Corrupt.
                amount *= 2;
            }

            return amount;
        }

        /// <summary>
        /// Returns -1 when the Dodge effect has stacks and its roll succeeds, and otherwise the
        /// amount unchanged. The roll is given the modified amount while the raw amount is what
        /// gets returned.
        /// </summary>
        protected int CheckDodge(int amount,
            CorruptionPurifyModifierEnum corruptionPurifyModifierEnum, GameObject source)
        {
            int dodgeEffectAmount = unitEffects.IsEffectActiveGetAmount(effectsList.DodgeEffect);
            if (dodgeEffectAmount > 0 &&
                effectsList.DodgeEffect.CheckDodge(dodgeEffectAmount, unitEffects, true,
                    GetCorruptionWithOffensiveModifiers(amount, corruptionPurifyModifierEnum), source))
            {
                return -1;
            }

            return amount;
        }

        /// <summary>
        /// Defensive chain for corruption. Rock Plate subtracts, except for ANOMALY. Incorruptible
        /// then zeroes the hit and overrides everything. Otherwise Light Shield subtracts, unless
        /// bypassed, and then a Barrier stack can absorb whatever remains.
        /// </summary>
        protected virtual int GetCorruptionAmountWithDefensiveModifiers(int amount,
            CorruptionPurifyModifierEnum corruptionPurifyModifierEnum, GameObject source)
        {
            // Rock Plate Effect decreases corruption taken
            if (corruptionPurifyModifierEnum != CorruptionPurifyModifierEnum.ANOMALY)
            {
                int rockPlateEffectAmount = unitEffects.IsEffectActiveGetAmount(effectsList.RockPlateEffect, true);
                // For example, 5 corruption against Rock Plate 2 leaves 3, and 1 against Rock
                // Plate 2 leaves 0.
                amount = Mathf.Max(amount - rockPlateEffectAmount, 0);
            }

            // Checks if the target has Incorruptible and removes it from being corrupted
            // Has priority over all calculations
            if (unitEffects.IsEffectActiveWithActivation(effectsList.IncorruptibleEffect, true))
            {
                amount = 0;
            }
            else
            {
                // If "true", bypasses all light shield effect calculations due to listed conditions below
                bool lightShieldPassthrough = false;

                // Light Shield bypass applies only to the player: with the Glowing Reactor omen
                // active and the player or a companion as the source, or with the Behenian Chakram
                // flag set and an AFFLICTIONRELIEF hit.
                if (this is PlayerCorruptionStats)
                {
                    PlayerCorruptionStats playerCorruptionStats = (PlayerCorruptionStats)this;

                    if (ReferenceSingleton<BattleHandler>.Instance.IsSourcePlayer(source) ||
                        ReferenceSingleton<BattleHandler>.Instance.IsSourceCompanions(source))
                    {
                        if (playerCorruptionStats.HeveliusOmensHandler.IsGlowingReactorOmenActive())
                        {
                            lightShieldPassthrough = true;
                        }
                    }

                    if (playerCorruptionStats.SothisOmensHandler.behenianChakramActive &&
                        corruptionPurifyModifierEnum == CorruptionPurifyModifierEnum.AFFLICTIONRELIEF)
                    {
                        lightShieldPassthrough = true;
                    }
                }

                if (!lightShieldPassthrough)
                {
                    // Checks if the target has Light Shield and removes corruption. Has priority over barrier
                    int lightShieldEffectNegationAmount =
                        unitEffects.IsEffectActiveGetAmountAndDecreaseEffect(effectsList.LightShieldEffect, amount);

                    // Light Shield is consumed against the amount, and the amount it returns is
                    // subtracted, floored at 0.
                    if (lightShieldEffectNegationAmount > 0)
                    {
                        amount = Mathf.Max(amount - lightShieldEffectNegationAmount, 0);
                    }
                }

                // Checks if the target has Barrier and removes it from being corrupted
                if (amount > 0 &&
                    unitEffects.IsEffectActiveAndDecreaseEffect(effectsList.BarrierEffect, 1, true))
                {
                    amount = 0;
                }
            }

            return amount;
        }

        private void CheckCorruptionBlockFeedback(int corruptionBlockedAmount)
        {
            // Captures the blocked amount for a later popup; as in the purify variant, playback
            // here starts on this component.
            feedbacksActionList.Add((feedbackDirectionEnum) =>
            {
                SpawnBlockFeedback(false, corruptionBlockedAmount, feedbackDirectionEnum);
            });

            if (spawnFeedbackCoroutine == null)
            {
                spawnFeedbackCoroutine = StartCoroutine(SpawnPurifyCorruptFeedbacks());
            }
        }

        /// <summary>
        /// Subclass hook called after defenses with the blocked amount and source; the base class
        /// does nothing.
        /// </summary>
        protected virtual void OnCorruptionBlocked(int corruptionBlockedAmount, GameObject source)
        {
        }

        /// <summary>
        /// Subclass hook placed after the aura multiplier and before the Smoke Bomb doubling; the
        /// base returns the amount unchanged.
        /// </summary>
        protected virtual int GetCorruptionAmountWithCorruptionIncreaseModifiers(int amount)
        {
            return amount;
        }

        /// <summary>
        /// The base simply adds, with negative values for purify; clamping waits for
        /// UpdateCorruption.
        /// </summary>
        protected virtual void ChangeCurrentCorruption(int amount, CorruptionPurifyModifierEnum corruptionPurifyModifierEnum)
        {
            currentCorruption += amount;
        }

        /// <summary>
        /// Waits the configured number of end-of-frame yields so that hits landing in between are
        /// combined, then clamps, picks the outcome and resets all batch state.
        /// </summary>
        private IEnumerator UpdateCorruptionDelay(CorruptionPurifyModifierEnum corruptionPurifyModifierEnum)
        {
            for (int i = 0; i < ReferenceSingleton<BattleHandler>.Instance.FramesToWaitToUpdateCorruption; i++)
            {
                yield return new WaitForEndOfFrame();
            }

            UpdateCorruption(corruptionPurifyModifierEnum);
            
            // The comparison uses the clamped value. For example, old 2 with a purify of 5 is
            // clamped from -3 to 0, which is below 2, so this counts as a purify.
            if (currentCorruption < oldCorruption)
            {
                PurifiedMoreThanCorrupted();
            }
            else if (currentCorruption > oldCorruption)
            {
                CorruptedMoreThanPurified();
            }
            else
            {
                // When the net change is zero, corruption wins the tie. For example, old 10 with a
                // purify of 4 and a corrupt of 4 calls CorruptedMoreThanPurified.
                if (corrupted)
                {
                    CorruptedMoreThanPurified();
                }
                else if (purified)
                {
                    PurifiedMoreThanCorrupted();
                }
            }

            // Clearing these lets the next hit take a new snapshot and start a new delayed update.
            oldCorruptionRegistered = false;
            updateCorruptionDelayCoroutine = null;
            corrupted = false;
            purified = false;
        }

        protected virtual void UpdateCorruption(CorruptionPurifyModifierEnum corruptionPurifyModifierEnum)
        {
            // Keeps corruption within 0 and maxCorruption after the batch's unclamped changes.
            currentCorruption = Mathf.Clamp(currentCorruption, 0, maxCorruption);

            if (this is PlayerCorruptionStats)
            {
                purifyOmensHandler.OnPlayerPurifiedCorruptedCheckZenithRingOmenFeedback(currentCorruption);
            }
        }

        /// <summary>
        /// Outcome hooks that are empty in the base class, each called at most once per delayed
        /// update.
        /// </summary>
        protected virtual void CorruptedMoreThanPurified()
        {
        }

        protected virtual void PurifiedMoreThanCorrupted()
        {
        }

        /// <summary>
        /// Waits the same number of frames as the corruption update, then plays every queued popup.
        /// It starts on a random side and alternates, 0.1 seconds apart when three or more were
        /// queued at the start and 0.2 seconds apart otherwise.
        /// </summary>
        private IEnumerator SpawnPurifyCorruptFeedbacks()
        {
            for (int i = 0; i < ReferenceSingleton<BattleHandler>.Instance.FramesToWaitToUpdateCorruption; i++)
            {
                yield return new WaitForEndOfFrame();
            }

            // The count is taken once to choose the delay, while the loop re-reads Count, so
            // popups added during playback are shown at the delay chosen at the start.
            int feedbackAmount = feedbacksActionList.Count;
            bool right = Random.Range(0, 2) == 0;
            
            for (int i = 0; i < feedbacksActionList.Count; i++)
            {
                if (right)
                {
                    feedbacksActionList[i](FeedbackDirectionEnum.RIGHT);
                }
                else
                {
                    feedbacksActionList[i](FeedbackDirectionEnum.LEFT);
                }

                right = !right;
                yield return new WaitForSeconds(feedbackAmount >= 3 ? 0.1f : 0.2f);
            }

            // Cleared only after all entries have been played, and the handle is nulled so the
            // next hit starts a new playback.
            feedbacksActionList.Clear();
            spawnFeedbackCoroutine = null;
        }

        private void SpawnPurifyCorruptFeedback(bool purify, int amount, FeedbackDirectionEnum feedbackDirectionEnum)
        {
            // Takes a pooled object by the prefab's name and plays the text at this unit's
            // position.
            GameObject feedbackGameObject = ReferenceSingleton<PoolHandler>.Instance.GetObject(purifyCorruptFeedbackPrefab.name);
            var purifyCorruptTextFeedback = feedbackGameObject.GetComponent<PurifyCorruptTextFeedback>();
            purifyCorruptTextFeedback.PlayPurifyCorruptFeedback(amount, purify, transform.position, feedbackDirectionEnum);
        }

        /// <summary>
        /// Same pooled approach using the blocked prefab; purifyBlocked tells the text whether the
        /// blocked hit was a purify or a corruption.
        /// </summary>
        private void SpawnBlockFeedback(bool purifyBlocked, int amountBlocked, FeedbackDirectionEnum feedbackDirectionEnum)
        {
            GameObject
                blockFeedbackGameObject =
                    ReferenceSingleton<PoolHandler>.Instance.GetObject(blockedFeedbackPrefab.name);
            PurifyCorruptTextFeedback purifyCorruptTextFeedback =
                blockFeedbackGameObject.GetComponent<PurifyCorruptTextFeedback>();
            purifyCorruptTextFeedback.PlayBlockFeedback(purifyBlocked, amountBlocked, transform.position,
                feedbackDirectionEnum);
        }

        /// <summary>
        /// Ratio of current to max corruption; for example, 30 of 100 gives 0.3. Float division
        /// with a maxCorruption of 0 gives Infinity or NaN rather than throwing.
        /// </summary>
        public float GetCorruptionPercentage()
        {
            return currentCorruption / maxCorruption;
        }

        /// <summary>
        /// The base class never reports defeat; subclasses override this to decide it.
        /// </summary>
        public virtual bool IsDefeated()
        {
            return false;
        }
    }
}
