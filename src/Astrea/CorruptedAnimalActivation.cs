using System.Collections;
using System.Collections.Generic;
using Astrea.BattleActions;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Enemy side of dice activation. On the enemy's turn it runs, one step at a time: the start of
    /// its turn, the basic die, the boost die, the end of its turn and the reset of its dice.
    /// Each die's face is cast through the action's enemy logic at the hit of the attack.
    /// </summary>
    public class CorruptedAnimalActivation : UnitsDiceActivation
    {
        [Header("Corrupted Animal Components")]
        [SerializeField] private CorruptedAnimalEffects corruptedAnimalEffects;
        [SerializeField] private CorruptedAnimalSpriteControl corruptedAnimalSpriteControl;
        [SerializeField] private CorruptedAnimalCorruptionStats corruptedAnimalCorruptionStats;

        [Header("Turn Activation")]
        [SerializeField] private float delayAfterEffects = 0.3f;
        [SerializeField] private float delayBetweenDice = 0.2f;

        private CorruptedAnimalData corruptedAnimalData;

        public void InitializeCorruptedAnimalData(CorruptedAnimalData corruptedAnimalData)
        {
            this.corruptedAnimalData = corruptedAnimalData;
        }

        /// <summary>
        /// Hides or shows the faces of the dice already rolled, and of the dice rolled later.
        /// </summary>
        public void HideDiceFace(bool value)
        {
            hideDiceFace = value;

            if (BasicDiceSpawned)
            {
                basicDiceInstance.ToggleHideDiceFace(value);
            }
            if (boosted && BoostDiceSpawned)
            {
                boostDiceInstance.ToggleHideDiceFace(value);
            }
        }

        /// <summary>
        /// The same dice as the base class gives: the flag keeps its meaning (true leaves out the
        /// dice whose action is disabled) whatever name the caller uses for it.
        /// </summary>
        public override List<DiceInstance> GetDiceInstancesToRoll(bool isBasicDice = false)
        {
            return base.GetDiceInstancesToRoll(isBasicDice);
        }

        #region Turn Activations
        /// <summary>
        /// The enemy's start-of-turn effects; a hidden enemy comes out of hiding before it acts.
        /// </summary>
        public IEnumerator StartTurnActivation()
        {
            if (corruptedAnimalCorruptionStats.IsDefeated())
            {
                yield break;
            }

            if (corruptedAnimalEffects.OnStartTurnEffects())
            {
                yield return new WaitForSeconds(delayAfterEffects);
            }

            float leaveHiddenAnimationTime = corruptedAnimalEffects.IsHiddenActiveDecreaseAndLeaveHiddenAnimation();
            if (leaveHiddenAnimationTime > 0)
            {
                yield return new WaitForSeconds(leaveHiddenAnimationTime);
            }
        }

        public IEnumerator BasicDiceActivation(AnimationType animationType)
        {
            if (!BasicDiceSpawned)
            {
                yield break;
            }
            yield return DiceActivation(basicDiceInstance, animationType);
        }

        public IEnumerator BoostDiceActivation(AnimationType animationType)
        {
            if (!BoostDiceSpawned)
            {
                yield break;
            }
            yield return DiceActivation(boostDiceInstance, animationType);
        }

        /// <summary>
        /// The end-of-turn effects, then the blasts (Death Bomb, Wave) the enemy holds.
        /// </summary>
        public IEnumerator EndOfTurnActivation()
        {
            if (corruptedAnimalCorruptionStats.IsDefeated())
            {
                yield break;
            }

            bool endTurnEffects = corruptedAnimalEffects.OnEndTurnEffects();
            bool blast = corruptedAnimalEffects.IsBlastActive();
            if (endTurnEffects || blast)
            {
                yield return new WaitForSeconds(delayAfterEffects);
            }
        }

        /// <summary>
        /// The dice go back to their faces for the battle and are put away until the next roll.
        /// </summary>
        public IEnumerator EndOfTurnResetActivation()
        {
            if (BasicDiceSpawned)
            {
                ResetDice(ref basicDice, basicDiceInstance);
                if (boosted && BoostDiceSpawned)
                {
                    ResetDice(ref boostDice, boostDiceInstance);
                }
            }
            StoreDice();
            yield return null;
        }
        #endregion

        /// <summary>
        /// A defeated enemy or a disabled die does nothing. Otherwise the attack plays and, at its
        /// hit, the face's action (and its second action) is cast by the action's enemy logic.
        /// </summary>
        private IEnumerator DiceActivation(DiceInstance diceInstance, AnimationType animationType)
        {
            if (corruptedAnimalCorruptionStats.IsDefeated() || !diceInstance.ActionEnabled)
            {
                yield break;
            }

            ActionFace actionFace = diceInstance.ActionFace;

            yield return corruptedAnimalSpriteControl.PlayAttackAnimation(animationType, () =>
            {
                ActivateAction(actionFace.BattleAction, actionFace.ModifiedActionValue);
                if (actionFace.EnableSecondAction)
                {
                    ActivateAction(actionFace.SecondBattleAction, actionFace.SecondModifiedActionValue);
                }
            }, false);

            yield return new WaitForSeconds(delayBetweenDice);
        }

        private void ActivateAction(BattleAction battleAction, int actionValue)
        {
            battleAction.enemyActionLogic.ActivateAction(battleAction, actionValue, gameObject);
        }
    }
}
