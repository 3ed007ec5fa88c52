/*
 * Manages a companion's status effects on top of UnitEffects. Initialize clears effects and, one
 * frame later, adds the companion's combined starting effects. After a repair it can also re-add
 * saved effects, minus what the starting effects already cover. Link effects are muted during
 * setup and unmuted a further frame later. SavePreviousEffects snapshots active effects and boost
 * state when the companion breaks. Turn-phase hooks apply companion effects and report whether any
 * fired. Link helpers supply the extra corruption CompanionCorruptionStats adds. Action value
 * modifier calls are forwarded to CompanionAbility.
 */
using GalreNia;
using NaughtyAttributes;
using Steamworks;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    public class CompanionEffects : UnitEffects
    {
        [Header("Companion Components")]
        [SerializeField]
        private bool companionForBattle;

        [ShowIf("companionForBattle")]
        [SerializeField]
        private CompanionEffectsList companionEffectsList;
        [ShowIf("companionForBattle")]
        [SerializeField]
        private CompanionAbility companionAbility;

        [Header("Omen")]
        [SerializeField]
        [ShowIf("companionForBattle")]
        private MiscOmensHandler miscOmensHandler;

        /// <summary>
        /// Filled by SavePreviousEffects, consumed by Initialize on repair, and emptied by
        /// ResetPreviousEffectsVariables.
        /// </summary>
        private List<StartingEffect> previousEffects = new List<StartingEffect>();
        /// <summary>
        /// Set through ActivateAreaPurifyCorruptOnBreakEffects. CompanionCorruptionStats reads it
        /// to delay the break handling.
        /// </summary>
        private bool justRecycled;
        /// <summary>
        /// Initialize restores saved effects only when this is true on a battle companion.
        /// </summary>
        private bool nextTimeRepairedRestorePreviousEffects;
        [ShowNonSerializedField]
        private bool wasBoosted;

        public bool JustRecycled => justRecycled;

        public void SetJustRecycled(bool value) { justRecycled = value; }
        public void SetNextTimeRepairedRestorePreviousEffects(bool value) { nextTimeRepairedRestorePreviousEffects = value; }
        public bool WasBoosted => wasBoosted;
        /// <summary>
        /// Called at the end of Initialize's deferred work, so the snapshot is dropped whether or
        /// not it was restored.
        /// </summary>
        public void ResetPreviousEffectsVariables()
        {
            wasBoosted = false;
            previousEffects.Clear();
            nextTimeRepairedRestorePreviousEffects = false;
        }

        public void Initialize(RuntimeCompanion runtimeCompanion, bool effectFeedback, bool isPreviewCompanion = false)
        {
            // Battle companions remove effects with callbacks and clear the recycle flag. Other
            // companions remove effects silently.
            if (companionForBattle)
            {
                SetJustRecycled(false);
                RemoveAllEffectsWithCallbacks();
            }
            else
            {
                RemoveAllEffectWithoutCallbacks();
            }

            // Fallback clear in case removal left entries in the active list.
            if (activeEffectsList.Count > 0)
            {
                Debug.Log("-----------------COMPANION EFFECTS Initialize: activeEffectsList.Count > 0 when it shouldnt, cleaning it-----------------------");
                activeEffectsList.Clear();
            }

            // Links are muted while effects are added without feedback.
            ToggleLinksNoFeedback(!effectFeedback);

            // Effects are added a frame later. runtimeCompanion and the flags are captured by the
            // lambda.
            InvokeAlternatives.InvokeAfterFrame(ReferenceSingleton<CoroutineHandler>.Instance, () =>
            {
                var feedback = false;
                if (companionForBattle && effectFeedback)
                {
                    feedback = true;
                }
                // -1 unless this is a preview companion, which passes 10. The value goes to
                // AddEffect unchanged.
                int startingPoints = -1;
                if (isPreviewCompanion)
                {
                    startingPoints = 10;
                }

                List<StartingEffect> combinedEffects = runtimeCompanion.GetCombinedEffects();
                for (int i = 0; i < combinedEffects.Count; i++)
                {
                    StartingEffect startingEffect = combinedEffects[i];
                    AddEffect(startingEffect.Effect, startingEffect.EffectAmount, feedback, companionForBattle, null, true, startingPoints);
                }

                // Example: saved Thorn 5 and starting Thorn 2 leave saved Thorn 3, which is
                // re-added for a total of 5. Starting 5 or more drops the saved entry. The inner
                // loop runs backward so RemoveAt does not skip items.
                if (companionForBattle && nextTimeRepairedRestorePreviousEffects)
                {
                    for (int i = 0; i < combinedEffects.Count; i++)
                    {
                        StartingEffect startingEffect = combinedEffects[i];
                        for (int j = previousEffects.Count - 1; j >= 0; j--)
                        {

                            if (startingEffect.Effect == previousEffects[j].Effect)
                            {
                                if (startingEffect.EffectAmount < previousEffects[j].EffectAmount)
                                {
                                    // Changes the saved entry in place, reducing it by the
                                    // starting amount.
                                    previousEffects[j].IncreaseEffectAmount(-startingEffect.EffectAmount);
                                }
                                else
                                {
                                    previousEffects.RemoveAt(j);
                                }
                            }

                        }

                    }
                    for (int i = 0; i < previousEffects.Count; i++)
                    {
                        AddEffect(previousEffects[i].Effect, previousEffects[i].EffectAmount, feedback, companionForBattle, null, true, startingPoints);
                    }
                }

                ResetPreviousEffectsVariables();

                // Links are unmuted one frame after the effects are added.
                InvokeAlternatives.InvokeAfterFrame(ReferenceSingleton<CoroutineHandler>.Instance, () =>
                {
                    ToggleLinksNoFeedback(false);
                });
            });
        }

        /// <summary>
        /// Restores a surviving companion after battle. Saved effects and the recycle flag are
        /// discarded, effects are removed with callbacks, and a frame later the given effects are
        /// added without feedback.
        /// </summary>
        public void EndOfBattleInitializeAliveCompanion(List<StartingEffect> startingEffects)
        {
            ResetPreviousEffectsVariables();
            SetJustRecycled(false);

            ToggleLinksNoFeedback(true);
            RemoveAllEffectsWithCallbacks();
            if (activeEffectsList.Count > 0)
            {
                Debug.Log("-----------------COMPANION EFFECTS EndOfBattleInitializeAliveCompanion: activeEffectsList.Count > 0 when it shouldnt, cleaning it-----------------------");
                activeEffectsList.Clear();
            }

            InvokeAlternatives.InvokeAfterFrame(ReferenceSingleton<CoroutineHandler>.Instance, () =>
            {
                for (int i = 0; i < startingEffects.Count; i++)
                {
                    StartingEffect startingEffect = startingEffects[i];
                    AddEffect(startingEffect.Effect, startingEffect.EffectAmount, effectFeedback: false, true);
                }
                InvokeAlternatives.InvokeAfterFrame(ReferenceSingleton<CoroutineHandler>.Instance, () =>
                {
                    ToggleLinksNoFeedback(false);
                });
            });
        }

        private void ToggleLinksNoFeedback(bool value)
        {
            companionEffectsList.ThornLinkEffect.NoFeeback = value;
            companionEffectsList.SkinLinkEffect.NoFeeback = value;
            companionEffectsList.BoostLinkEffect.NoFeeback = value;
            companionEffectsList.EmpowerLinkEffect.NoFeeback = value;
        }

        /// <summary>
        /// Makes active effects match a new list. Higher amounts get the difference added. Effects
        /// missing from the list are removed without callbacks. Lower amounts are left as they are.
        /// Example: active Boost 2 with new Boost 3 adds 1, while new Boost 1 changes nothing.
        /// </summary>
        public void UpdateUpgradedCompanionEffects(List<StartingEffect> startingEffects)
        {
            List<StartingEffect> effectsToAdd = new List<StartingEffect>();
            List<EffectInstance> effectsToRemove = new List<EffectInstance>();
            for (int i = 0; i < startingEffects.Count; i++)
            {
                StartingEffect startingEffect = startingEffects[i];
                bool effectAlreadyApplied = false;
                for (int j = 0; j < activeEffectsList.Count; j++)
                {
                    EffectInstance activeEffectInstance = activeEffectsList[j];
                    if (startingEffect.Effect == activeEffectInstance.Effect)
                    {
                        effectAlreadyApplied = true;
                        if (startingEffect.EffectAmount > activeEffectInstance.EffectAmount)
                        {
                            int differenceAmount = startingEffect.EffectAmount - activeEffectInstance.EffectAmount;
                            effectsToAdd.Add(new StartingEffect(startingEffect.Effect, differenceAmount));
                        }
                    }
                }
                if (!effectAlreadyApplied)
                {
                    effectsToAdd.Add(new StartingEffect(startingEffect));
                }
            }

            // Effects to remove are only collected in this pass. activeEffectsList is changed
            // after both scans finish.
            for (int i = 0; i < activeEffectsList.Count; i++)
            {
                EffectInstance activeEffectInstance = activeEffectsList[i];
                bool effectStillActive = false;
                for (int j = 0; j < startingEffects.Count; j++)
                {
                    StartingEffect startingEffect = startingEffects[j];
                    if (activeEffectInstance.Effect == startingEffect.Effect)
                    {
                        effectStillActive = true;
                    }
                }
                if (!effectStillActive)
                {
                    effectsToRemove.Add(activeEffectInstance);
                }
            }

            for (int i = effectsToRemove.Count - 1; i >= 0; i--)
            {
                RemoveEffectWithoutCallbacks(effectsToRemove[i]);
            }

            for (int i = 0; i < effectsToAdd.Count; i++)
            {
                // Feedback and the fourth AddEffect flag both follow companionForBattle.
                AddEffect(effectsToAdd[i].Effect, effectsToAdd[i].EffectAmount, companionForBattle, companionForBattle);
            }

        }

        public override bool OnBeforeDrawDicePhaseEffects()
        {
            // Results go into a list so every check runs without short-circuiting. The method
            // returns true if any one fired.
            var effectsActive = new List<bool>();
            effectsActive.Add(base.OnBeforeDrawDicePhaseEffects());
            // Dice faces are reset before Optimize turns purifies into a new action, so it works
            // on default faces.
            companionAbility.RestoreDiceToDefaultState();

            var unitsDiceActivation = GetComponent<UnitsDiceActivation>();
            // Optimize loses 1 each draw phase while active.
            if (IsEffectActiveAndDecreaseEffect(companionEffectsList.OptimizeEffect, 1))
            {
                unitsDiceActivation.TurnPurifiesIntoNewAction(companionEffectsList.OptimizeEffect);
                effectsActive.Add(true);
            }

            // Without Boost the die is unboosted. This counts as firing only when the unit was
            // boosted.
            if (!IsEffectActiveWithActivation(companionEffectsList.BoostEffect))
            {
                if (unitsDiceActivation.IsBoosted)
                {
                    effectsActive.Add(true);
                }
                unitsDiceActivation.Boosted(false);
            }

            return effectsActive.Contains(true);
        }

        /// <summary>
        /// The result is discarded; only the activation side effect is wanted.
        /// </summary>
        public void CheckBoostStartOfTurnRepair()
        {
            IsEffectActiveWithActivation(companionEffectsList.BoostEffect);
        }
        public override bool OnStartTurnEffects()
        {
            var effectsActive = new List<bool>();

            // Discharge and Auto Turret run before the base start-of-turn effects.
            effectsActive.Add(IsEffectActiveWithActivation(companionEffectsList.DischargeEffect, false));
            effectsActive.Add(IsEffectActiveWithActivation(companionEffectsList.AutoTurretEffect, false));

            effectsActive.Add(base.OnStartTurnEffects());

            return effectsActive.Contains(true);
        }

        public override bool OnEndTurnEffects()
        {
            var effectsActive = new List<bool>();
            effectsActive.Add(IsEffectActiveWithActivation(companionEffectsList.HealbotEffect, false));

            // Shadow Mantle is removed every end of turn, before Unholy Mist is checked.
            RemoveEffect(effectsList.ShadowMantleEffect, true);
            effectsActive.Add(IsEffectActiveWithActivation(effectsList.UnholyMistEffect));

            effectsActive.Add(base.OnEndTurnEffects());

            return effectsActive.Contains(true);
        }
        public override void OnCorruptEffects(GameObject source, int corruptAmount)
        {
            base.OnCorruptEffects(source, corruptAmount);
            if (corruptAmount > 0)
            {
                // Example: 4 corruption sends 8 to the omen. Zero or negative amounts are skipped.
                miscOmensHandler.OnPlayerOrSentinelsCorruptedDivinePrismAction(corruptAmount * 2);
            }
        }
        public void ActivateAreaPurifyCorruptOnBreakEffects(bool recycle)
        {
            // The recycle flag is set before the bomb effects fire, so anything they trigger reads
            // it.
            SetJustRecycled(recycle);
            IsEffectActiveWithActivation(companionEffectsList.RandiantBombEffect, false);
            IsEffectActiveWithActivation(companionEffectsList.CorruptionBlastEffect, false);
        }
        public int IsBoostLinkEffectActiveGetAmount()
        {
            return IsEffectActiveGetAmount(companionEffectsList.BoostLinkEffect, activateFeedback: false);
        }
        public int IsBoostLinkEffectActiveGetCorruptionIncreaseAmount()
        {
            return IsLinkActiveGetCorruptionIncreaseAmount(companionEffectsList.BoostLinkEffect);
        }
        public int IsLinkRockPlateActiveGetCorruptionIncreaseAmount()
        {
            return IsLinkActiveGetCorruptionIncreaseAmount(companionEffectsList.SkinLinkEffect);
        }
        public int IsLinkEmpowerActiveGetCorruptionIncreaseAmount()
        {
            return IsLinkActiveGetCorruptionIncreaseAmount(companionEffectsList.EmpowerLinkEffect);
        }
        public int IsLinkThornActiveGetCorruptionIncreaseAmount()
        {
            return IsLinkActiveGetCorruptionIncreaseAmount(companionEffectsList.ThornLinkEffect);
        }
        /// <summary>
        /// A fixed amount, when enabled, takes precedence over the effect's stacked amount. Returns
        /// 0 if the link is inactive or does not raise corruption.
        /// </summary>
        public int IsLinkActiveGetCorruptionIncreaseAmount(HeveliusLinkEffect heveliusLinkEffect)
        {
            if (IsEffectActive(heveliusLinkEffect) && heveliusLinkEffect.IncreaseCorruptionReceived)
            {
                if (heveliusLinkEffect.EnableIncreaseCorruptionReceivedFixedAmount)
                {
                    return heveliusLinkEffect.IncreaseCorruptionReceivedFixedAmount;
                }
                return IsEffectActiveGetAmount(heveliusLinkEffect);
            }
            return 0;
        }
        /// <summary>
        /// Counts active links, from 0 to 4.
        /// </summary>
        public int IsLinksActiveGetAmount()
        {
            return 0 +
                (IsEffectActive(companionEffectsList.BoostLinkEffect) ? 1 : 0) +
                (IsEffectActive(companionEffectsList.SkinLinkEffect) ? 1 : 0) +
                (IsEffectActive(companionEffectsList.EmpowerLinkEffect) ? 1 : 0) +
                (IsEffectActive(companionEffectsList.ThornLinkEffect) ? 1 : 0)
                ;
        }

        /// <summary>
        /// Appends without clearing; entries remain until ResetPreviousEffectsVariables.
        /// </summary>
        public void SavePreviousEffects()
        {
            Debug.Log(companionAbility.IsBoosted);
            wasBoosted = companionAbility.IsBoosted;
            Debug.Log(wasBoosted);
            for (int i = 0; i < activeEffectsList.Count; i++)
            {
                previousEffects.Add(new StartingEffect(activeEffectsList[i].Effect, activeEffectsList[i].EffectAmount));
            }
        }

        /// <summary>
        /// Same rule as the link helper, but reads the Discharge amount with feedback off.
        /// </summary>
        public int IsDischargeActiveGetCorruptionIncreaseAmount()
        {
            if (IsEffectActive(companionEffectsList.DischargeEffect))
            {
                if (companionEffectsList.DischargeEffect.IncreaseCorruptionReceived)
                {
                    if (companionEffectsList.DischargeEffect.EnableIncreaseCorruptionReceivedFixedAmount)
                    {
                        return companionEffectsList.DischargeEffect.IncreaseCorruptionReceivedFixedAmount;
                    }
                    return IsEffectActiveGetAmount(companionEffectsList.DischargeEffect, activateFeedback: false);
                }
            }
            return 0;
        }

        /// <summary>
        /// Modifiers belong to the companion's dice, so both calls go to CompanionAbility.
        /// </summary>
        public override void ToggleActionValueModifier(ActionValueModifier actionValueModifier)
        {
            companionAbility.ToggleActionValueModifier(actionValueModifier);
        }
        public override void UpdateActionValueModifier()
        {
            companionAbility.UpdateActionValueModifier();
        }
    }
}
