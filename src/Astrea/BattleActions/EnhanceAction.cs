/*
 * Enhances purify actions on dice. The chosen dice, or the whole hand when none were chosen, have
 * each purify action's value set to a computed final value. The faces are then redrawn with
 * optional effects, and the action ends. CheckConditionToBeCasted and CheckCondition decide which
 * dice qualify through CheckEnhance. Cast picks the dice, and DefaultCast enhances them, schedules
 * effects and reaches EndOfActionActivateEffectsOmensAndReset, either at once or from a delayed
 * callback. The flags enhanceAction, brightEnhancement, amplifyInsight and enableEnhanceDelay
 * choose the timing path, and amplifyInsightPendingCount is shared between DefaultCast and the
 * callbacks that finish the amplifyInsight path.
 */
using GalreNia;
using NaughtyAttributes;
using System.Collections.Generic;
using UnityEngine;
using static Astrea.MoonieOmensHandler;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "EnhanceAction", menuName = "Data/Battle/Battle Actions/Moonie/Enhance Action")]
    public class EnhanceAction : ChooseDiceAction
    {
        [Header("Action Specifics")]
        [SerializeField] protected int newActionValue;
        [SerializeField] private bool enhanceAction;
        [SerializeField] private bool brightEnhancement;

        /// <summary>
        /// When set, only purify actions whose value is exactly 1 qualify, and the end of the
        /// action can wait on delayed per-die callbacks.
        /// </summary>
        [SerializeField]
        private bool amplifyInsight;
        [ShowIf("amplifyInsight")]
        [SerializeField] private float amplifyInsightVFXDelay;

        [ShowIf("enhanceAction")]
        [SerializeField] private MoonieOmensHandler moonieOmensHandler;

        /// <summary>
        /// Also lets enemy and companion dice satisfy the cast condition.
        /// </summary>
        [SerializeField] private bool useOnEnemiesAndCompanions;
        [ShowIf("useOnEnemiesAndCompanions")]
        [SerializeField] protected CurrentCorruptedAnimals currentCorruptedAnimals;
        [ShowIf("useOnEnemiesAndCompanions")]
        [SerializeField] protected CurrentCompanions currentCompanions;

        [SerializeField] private bool enableEnhanceDelay;
        [ShowIf("enableEnhanceDelay")]
        [SerializeField] private float enhanceDelay;

        /// <summary>
        /// Number of amplifyInsight callbacks still pending; the callback that brings it to zero
        /// ends the action.
        /// </summary>
        private int amplifyInsightPendingCount;

        [Header("Achievement")]
        [SerializeField] private bool enablePrestidigitationAchievementData;
        [ShowIf("enablePrestidigitationAchievementData")]
        [SerializeField] private AchievementData prestidigitationAchievementData;

        public int NewActionValueWithoutModifiers => newActionValue;

        public override bool CheckConditionToBeCasted(bool playerHand, DiceOwnerEnum diceOwnerEnum)
        {
            // Returns true at the first qualifying die. Hand dice are checked first, then enemy
            // and companion dice if useOnEnemiesAndCompanions is set.
            for (int i = 0; i < ReferenceSingleton<PlayerDiceManager>.Instance.GetDiceInHandAmount(); i++)
            {
                if (CheckEnhance(ReferenceSingleton<PlayerDiceManager>.Instance.GetDiceInstanceFromHand(i)))
                    return true;
            }

            if (useOnEnemiesAndCompanions)
            {
                for (int i = 0; i < currentCorruptedAnimals.activeCorruptedAnimals.Count; i++)
                {
                    var enemies = currentCorruptedAnimals.activeCorruptedAnimals[i].GetComponent<CorruptedAnimalActivation>();
                    if (enemies.BasicDiceSpawned)
                    {
                        DiceInstance diceInstance = enemies.BasicDiceInstance;
                        if (CheckEnhance(diceInstance))
                            return true;

                        // An enemy's boost die is checked only when its basic die is spawned and
                        // the enemy has both a spawned boost die and the boosted flag.
                        if (enemies.BoostDiceSpawned && enemies.IsBoosted)
                        {
                            DiceInstance boostDiceInstance = enemies.BoostDiceInstance;
                            if (CheckEnhance(boostDiceInstance))
                                return true;
                        }
                    }
                }

                for (int i = 0; i < currentCompanions.ActiveCompanions.Count; i++)
                {
                    var enemies = currentCompanions.ActiveCompanions[i].GetComponent<CompanionAbility>();
                    var diceInstance = enemies.BasicDiceInstance;
                    // A companion die is considered only when its ActionEnabled is set.
                    if (diceInstance.ActionEnabled)
                    {
                        if (CheckEnhance(diceInstance))
                            return true;
                    }

                    if (enemies.IsBoosted)
                    {
                        DiceInstance boostDiceInstance = enemies.BoostDiceInstance;

                        if (boostDiceInstance.ActionEnabled)
                        {
                            if (CheckEnhance(boostDiceInstance))
                                return true;
                        }
                    }
                }
            }

            return false;
        }

        private bool CheckEnhance(DiceInstance diceInstance)
        {
            // A face qualifies when its first action is a PurifyAction, or, failing that, when a
            // second action is enabled and is one. The second action is looked at only when the
            // first is not a purify action. With amplifyInsight, the purify value must be exactly
            // 1: a value of 1 qualifies and 2 does not.
            ActionFace actionFace = diceInstance.ActionFace;
            if (actionFace.BattleAction as PurifyAction)
            {
                if (amplifyInsight)
                {
                    if (diceInstance.ActionFace.ActionValue == 1)
                        return true;
                    else
                        return false;
                }
                return true;
            }
            else if (actionFace.EnableSecondAction &&
                actionFace.SecondBattleAction as PurifyAction)
            {
                if (amplifyInsight)
                {
                    if (diceInstance.ActionFace.SecondActionValue == 1)
                        return true;
                    else
                        return false;
                }
                return true;
            }

            return false;
        }

        public override bool CheckCondition(DiceInstance diceInstance)
        {
            return CheckEnhance(diceInstance);
        }

        public override void Cast(GameObject source)
        {
            // With no chosen dice, the whole hand is enhanced and the dice are not sent back to
            // the tray. Chosen dice are sent back.
            if (diceList.Count == 0)
            {
                for (int i = 0; i < ReferenceSingleton<PlayerDiceManager>.Instance.GetDiceInHandAmount(); i++)
                {
                    diceList.Add(ReferenceSingleton<PlayerDiceManager>.Instance.GetDiceInstanceFromHand(i));
                }

                DefaultCast(false);
            }
            else
            {
                DefaultCast(true);
            }   
        }

        private void DefaultCast(bool goBackToDiceTray)
        {
            // Blocks interaction while the enhancement and its delayed callbacks play out.
            ReferenceSingleton<GameStateManager>.Instance.SetNoInteractionState();

            // Counts enhanced purify actions for AddEnhancedDiceAmount; a die with two purify
            // actions is counted and listed twice. Each list entry stores the action values from
            // before the enhancement, because it is built before the Enhance call.
            int diceRefinedAmount = 0;
            List<DiceInstanceEnhanced> diceEnhancedList = new List<DiceInstanceEnhanced>();

            for (int i = 0; i < diceList.Count; i++)
            {
                bool hasEnhanceToBeDone = false;
                var diceInstance = diceList[i];
                bool firstAction = false;
                bool secondAction = false;
                // Each action is examined on its own here, unlike in CheckEnhance. With
                // amplifyInsight, only value-1 purify actions are marked, and nothing is counted
                // or listed.
                if (diceInstance.ActionFace.BattleAction as PurifyAction)
                {
                    if (amplifyInsight)
                    {
                        if (diceInstance.ActionFace.ActionValue == 1)
                        {
                            hasEnhanceToBeDone = true;
                            firstAction = true;
                        }
                    }
                    else
                    {
                        if (enhanceAction)
                        {
                            diceRefinedAmount++;
                            diceEnhancedList.Add(new DiceInstanceEnhanced(diceInstance,
                                diceInstance.ActionFace.ActionValue, diceInstance.ActionFace.SecondActionValue));
                        }

                        hasEnhanceToBeDone = true;
                        firstAction = true;
                    }
                }

                if (diceInstance.ActionFace.EnableSecondAction &&
                    diceInstance.ActionFace.SecondBattleAction as PurifyAction)
                {
                    if (amplifyInsight)
                    {
                        if (diceInstance.ActionFace.SecondActionValue == 1)
                        {
                            hasEnhanceToBeDone = true;
                            secondAction = true;
                        }
                    }
                    else
                    {
                        if (enhanceAction)
                        {
                            diceRefinedAmount++;
                            diceEnhancedList.Add(new DiceInstanceEnhanced(diceInstance, 
                                diceInstance.ActionFace.ActionValue, diceInstance.ActionFace.SecondActionValue));
                        }

                        hasEnhanceToBeDone = true;
                        secondAction = true;
                    }
                }

                // The die's purify actions decide which Enhance method runs. A die with neither
                // action marked stays unchanged but can still unlock the achievement below.
                if (firstAction && secondAction)
                {
                    EnhanceBothActions(diceInstance);
                }
                else if (firstAction)
                {
                    EnhanceFirstAction(diceInstance);
                }
                else if (secondAction)
                {
                    EnhanceSecondAction(diceInstance);
                }


                // Unlocks on the first enemy die in the list while the achievement is still
                // locked, whether or not that die was enhanced.
                if (enablePrestidigitationAchievementData &&
                    prestidigitationAchievementData.IsUnlocked() == false &&
                    diceInstance.DiceOwnerEnum == DiceOwnerEnum.ENEMY)
                {
                    prestidigitationAchievementData.Unlock(true);
                }

                // Effects wait enhanceDelay per die only when enhanceAction, effects and
                // enableEnhanceDelay are on and brightEnhancement is off. Every other die with an
                // enhancement is handled at once.
                if (enhanceAction && hasEnhanceToBeDone)
                {
                    if (IsVFXEnabled())
                    {
                        if (enableEnhanceDelay && brightEnhancement == false)
                        {
                            // The callback captures a per-iteration copy of the loop index.
                            int index = i;
                            InvokeAlternatives.Invoke(CoroutineHandler.Instance, enhanceDelay, () =>
                            {
                                SpawnVFXAndUpdateDiceInstance(goBackToDiceTray, index, diceInstance, diceRefinedAmount, diceEnhancedList);
                            });
                        }
                        else
                        {
                            SpawnVFXAndUpdateDiceInstance(goBackToDiceTray, i, diceInstance, diceRefinedAmount, diceEnhancedList);
                        }
                    }
                    else
                    {
                        SpawnVFXAndUpdateDiceInstance(goBackToDiceTray, i, diceInstance, diceRefinedAmount, diceEnhancedList);
                    }
                }
                else if (hasEnhanceToBeDone)
                {
                    SpawnVFXAndUpdateDiceInstance(goBackToDiceTray, i, diceInstance, diceRefinedAmount, diceEnhancedList);
                }
            }



            // The sounds and the effect at the player position start right away, regardless of any
            // per-die delay.
            PlaySFX();
            SpawnSecondVFXOnPlayerPosition(6f);
            PlaySecondSFXWithDelay(diceList.Duplicate());

            // The end step depends on the path. With enableEnhanceDelay, it runs after
            // enhanceDelay. With amplifyInsight callbacks pending, it is left to the last
            // callback. Otherwise it runs at once.
            if (IsVFXEnabled())
            {
                if (enableEnhanceDelay)
                {
                    if (brightEnhancement)
                        ReferenceSingleton<PlayerDiceManager>.Instance.UpdateDiceInHandPosition(null);

                    if (enableEnhanceDelay)
                    {
                        InvokeAlternatives.Invoke(CoroutineHandler.Instance, enhanceDelay, () =>
                        {
                            // brightEnhancement redraws every die here after the delay. Since
                            // brightEnhancement is true inside this branch, the end step receives
                            // false for goBackToDiceTray.
                            if (brightEnhancement)
                            {
                                for (int i = 0; i < diceList.Count; i++)
                                {
                                    SpawnVFXAndUpdateDiceInstance(diceList[i]);
                                }

                                bool brightOrInsightEnhancement = amplifyInsight || brightEnhancement;
                                EndOfActionActivateEffectsOmensAndReset(!brightOrInsightEnhancement, diceRefinedAmount, diceEnhancedList);
                            }
                            else
                            {
                                EndOfActionActivateEffectsOmensAndReset(goBackToDiceTray, diceRefinedAmount, diceEnhancedList);
                            }
                        });
                    }
                }
                else
                {
                    // The pending count was raised synchronously while the dice were sent back
                    // above, so a nonzero value means the callbacks will end the action; only the
                    // hand layout is refreshed now.
                    if (amplifyInsight && amplifyInsightVFXDelay > 0 && amplifyInsightPendingCount > 0)
                    {
                        ReferenceSingleton<PlayerDiceManager>.Instance.UpdateDiceInHandPosition(null);
                    }
                    else
                    {
                        EndOfActionActivateEffectsOmensAndReset(goBackToDiceTray, diceRefinedAmount, diceEnhancedList);
                    }
                }
            }
            else
            {
                EndOfActionActivateEffectsOmensAndReset(goBackToDiceTray, diceRefinedAmount, diceEnhancedList);
            }
        }

        /// <summary>
        /// Empty here; subclasses override it to schedule a second sound.
        /// </summary>
        protected virtual void PlaySecondSFXWithDelay(List<DiceInstance> diceList)
        {

        }
        
        private void SpawnVFXAndUpdateDiceInstance(bool goBackToDiceTray, int i, DiceInstance diceInstance, int diceRefinedAmount, List<DiceInstanceEnhanced> diceEnhancedList)
        {
            // Without a return to the tray, the die is redrawn at once. Otherwise it is animated
            // back first. brightEnhancement with enableEnhanceDelay only animates, leaving the
            // redraw to the delayed loop in DefaultCast. amplifyInsight with a delay registers a
            // pending callback. Every other case redraws the die when its animation finishes.
            if (goBackToDiceTray)
            {
                if (IsVFXEnabled())
                {
                    if (brightEnhancement && enableEnhanceDelay)
                    {
                        SetDiceInstanceGoBackToOriginalPositionAnimation(goBackToDiceTray, i, diceInstance, null, true);
                    }
                    else if (amplifyInsight && amplifyInsightVFXDelay > 0)
                    {
                        amplifyInsightPendingCount++;
                        SetDiceInstanceGoBackToOriginalPositionAnimation(goBackToDiceTray, i, diceInstance, () =>
                        {
                            // The effect attaches to this die once its return animation ends; the
                            // redraw waits a further amplifyInsightVFXDelay.
                            GetVFX(4f).GetComponent<ParticleFollower>().Initialize(diceInstance);
                            InvokeAlternatives.Invoke(CoroutineHandler.Instance, amplifyInsightVFXDelay, () =>
                            {
                                // Redraws every chosen die; this callback runs once per die, and
                                // only the last pending one ends the action.
                                for (int i = 0; i < diceList.Count; i++)
                                {
                                    diceList[i].UpdateDiceFace(true);
                                }
                                amplifyInsightPendingCount--;
                                if (amplifyInsightPendingCount == 0)
                                    EndOfActionActivateEffectsOmensAndReset(false, diceRefinedAmount, diceEnhancedList);
                            });
                        }, true);
                    }
                    else
                    {
                        SetDiceInstanceGoBackToOriginalPositionAnimation(goBackToDiceTray, i, diceInstance, () =>
                        {
                            SpawnVFXAndUpdateDiceInstance(diceInstance);
                        }, false);
                    }
                }
                else
                {
                    SetDiceInstanceGoBackToOriginalPositionAnimation(goBackToDiceTray, i, diceInstance, () =>
                    {
                        SpawnVFXAndUpdateDiceInstance(diceInstance);
                    }, false);
                }
            }
            else
            {
                SpawnVFXAndUpdateDiceInstance(diceInstance);
            }
        }

        private void SpawnVFXAndUpdateDiceInstance(DiceInstance diceInstance)
        {
            // The effect is optional, but the face redraw always happens.
            if (IsVFXEnabled())
            {
                GetVFX(4f).GetComponent<ParticleFollower>().Initialize(diceInstance);
            }

            diceInstance.UpdateDiceFace(true);
        }

        private void EndOfActionActivateEffectsOmensAndReset(bool goBackToDiceTray, int diceRefinedAmount, List<DiceInstanceEnhanced> diceEnhancedList)
        {
            // EndAction runs first, the enhanced count and omens follow, and ResetVariables comes
            // last. The count and list passed in must therefore be complete when this is called.
            EndAction(goBackToDiceTray);

            if (enhanceAction)
            {
                ReferenceSingleton<PlayerDiceManager>.Instance.AddEnhancedDiceAmount(diceRefinedAmount);
                moonieOmensHandler.ActivateEnhanceOmens(diceEnhancedList);
            }

            ResetVariables();
        }

        protected virtual void EnhanceFirstAction(DiceInstance diceInstance)
        {
            // Overwrites rather than adds: with a FinalValue of 3, the action value becomes 3
            // whatever it was before.
            diceInstance.ActionFace.ActionValue = FinalValue(diceInstance);
        }
        protected virtual void EnhanceSecondAction(DiceInstance diceInstance)
        {
            diceInstance.ActionFace.SecondActionValue = FinalValue(diceInstance);
        }

        protected virtual void EnhanceBothActions(DiceInstance diceInstance)
        {
            int finalValue = FinalValue(diceInstance);

            diceInstance.ActionFace.ActionValue = finalValue;
            diceInstance.ActionFace.SecondActionValue = finalValue;
        }

        public int FinalValue(DiceInstance diceInstance)
        {
            // Example: newActionValue 2 plus a research amount of 1 gives 3; if the lunar
            // multiplier for this die is 2, the result is 6. The base part is the same for every
            // die, but the multiplier is looked up per die.
            return GetFinalValueWithoutLunarAnomalyOmen(false) * moonieOmensHandler.IsLunarSingularityActiveGetMultiplier(diceInstance);
        }

        private int GetFinalValueWithoutLunarAnomalyOmen(bool activateFeedback)
        {
            int aditionalNewAction = 0;
            // The research bonus applies only in a battle scene outside the player unlockables
            // state; anywhere else the value is newActionValue alone.
            if (isOnBattleScene && ReferenceSingleton<GameStateManager>.Instance.IsOnPlayerUnlockablesState == false)
                aditionalNewAction = BattleHandler.Instance.PlayerGameObject.GetComponent<PlayerEffects>().IsPlayerResearchGetAmount(activateFeedback);

            return newActionValue + aditionalNewAction;
        }

        public int FinalValueForTag(bool activateFeedback)
        {
            // Leaves out the per-die multiplier, since no die is given.
            return GetFinalValueWithoutLunarAnomalyOmen(activateFeedback);
        }

        public string GetResearchModifierText()
        {
            int aditionalNewAction = 0;
            if (isOnBattleScene && ReferenceSingleton<GameStateManager>.Instance.IsOnPlayerUnlockablesState == false)
                aditionalNewAction = BattleHandler.Instance.PlayerGameObject.GetComponent<PlayerEffects>().IsPlayerResearchGetAmount();

            string researchModifier = "";

            // Example: newActionValue 2 with a research amount of 1 gives " (2+1)"; when the bonus
            // is not positive, the text stays empty.
            if (aditionalNewAction > 0)
                researchModifier = $" ({newActionValue}+{aditionalNewAction})";

            return researchModifier;
        }
    }
} // namespace
