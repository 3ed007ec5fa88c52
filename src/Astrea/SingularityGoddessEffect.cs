/*
 * Boss effect that counts hits down and, when the count runs out, switches its owner between two
 * forms. Initialize sets the starting count and the first form, and casts six hexes on the owner;
 * each turn activation adds one decay every turnsToGainDecay turns. Each sourced activation lowers
 * the count by one. On the last one, a queued coroutine swaps the form's starting effect,
 * corrupted animal data and dice, rerolls the current dice, flips stateOne and removes the effect,
 * whose RemoveEffect adds it back at the starting count. changingAstreaState blocks further
 * countdown while the swap runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;
using Astrea.BattleActions;

namespace Astrea
{
    [CreateAssetMenu(fileName = "SingularityGoddessEffect", menuName = "Data/Battle/Effects/Enemy/SingularityGoddess Effect")]

    public class SingularityGoddessEffect : Effect
    {
        [Header("State Changer")]
        [SerializeField] private CorruptedAnimalData stateOneAstreaCorruptedAnimalData;
        [SerializeField] private CorruptedAnimalData stateTwoAstreaCorruptedAnimalData;
        /// <summary>
        /// Rerolls the owner's dice after a swap when the game is not in the draw dice state.
        /// </summary>
        [SerializeField] private RerollAction rerollAction;
        [Header("Hex Action")]
        [SerializeField] HexAction woundHexAction;
        [SerializeField] HexAction dizzyHexAction;
        [SerializeField] HexAction confuseHexAction;
        [SerializeField] HexAction paralyzedHexAction;
        [SerializeField] HexAction madnessHexAction;
        [SerializeField] HexAction plagueHexAction;
        [Header("Decay Effect")]
        [SerializeField] private int turnsToGainDecay;
        [SerializeField] private DecayEffect decayEffect;
        [SerializeField] private PlayerRunData playerRunData;
        [Header("Astrea Level")]
        [SerializeField] private DifficultyLevel astreaLevel;
        /// <summary>
        /// Count the effect restarts from after every swap, recorded at Initialize.
        /// </summary>
        [NonSerialized] private int startingAmount;
        /// <summary>
        /// True while the owner is in the first form; flipped once per completed swap.
        /// </summary>
        [NonSerialized] private bool stateOne;

        /// <summary>
        /// Set from the last countdown hit until the swap coroutine finishes; while it is set,
        /// sourced activations return at once.
        /// </summary>
        [NonSerialized] private bool changingAstreaState;
        


        public bool StateOne { get => stateOne; }

        public bool ChangingAstreaState { get => changingAstreaState; }


        /// <summary>
        /// Replaces the first-form data that the next swap reads.
        /// </summary>
        public void SetStateOneCorruptedAnimalData(CorruptedAnimalData stateOneAstreaCorruptedAnimalData)
        {
            this.stateOneAstreaCorruptedAnimalData = stateOneAstreaCorruptedAnimalData;
        }

        public void SetStateTwoCorruptedAnimalData(CorruptedAnimalData stateTwoAstreaCorruptedAnimalData)
        {
            this.stateTwoAstreaCorruptedAnimalData = stateTwoAstreaCorruptedAnimalData;
        }

        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            // Argument order: start-of-battle text, every-X-turns text with turnsToGainDecay, a
            // decay amount of 1, the decay name, the starting count, then the current amount.
            return Smart.Format(GetLocalizedDescription(), localizationManager.GetLocalizedAtTheStartOfTheBattle(), Smart.Format(localizationManager.GetLocalizedEveryXTurns(), turnsToGainDecay), 1, decayEffect.GetEffectName(), startingAmount, amount);
        }

        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            this.startingAmount = effectAmount;
            this.stateOne = true;
            this.changingAstreaState = false;

            woundHexAction.CastAmount(1, effectOwner);
            dizzyHexAction.CastAmount(1, effectOwner);
            confuseHexAction.CastAmount(1, effectOwner);
            paralyzedHexAction.CastAmount(1, effectOwner);
            madnessHexAction.CastAmount(1, effectOwner);
            plagueHexAction.CastAmount(1, effectOwner);
        }

        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            // turnsToGainDecay must be nonzero for this modulo; with 3, decay is gained on turns
            // 3, 6, 9 and so on.
            if (playerRunData.CurrentBattle.BattleTurnCounter % turnsToGainDecay == 0)
            {
                UnitEffects unitEffects = effectOwner.GetComponent<UnitEffects>();
                unitEffects.IsEffectActive(this, true, true);
                unitEffects.AddEffect(decayEffect, 1, true, true);
            }
            return effectAmount;
        }

        public override int ActivateEffectWithSource(int effectAmount, GameObject effectOwner, GameObject source)
        {
            if (changingAstreaState)
            {
                return effectAmount;
            }
            GameStateManager gameStateManager = ReferenceSingleton<GameStateManager>.Instance;
            UnitEffects unitEffects = effectOwner.GetComponent<UnitEffects>();
            int effectAmountToSet = effectAmount - 1;

            // Trace with a starting count of 3: hits take it to 2, then to 1 with blinking
            // feedback, and the hit at 1 queues the swap and reaches 0.
            if (effectAmount - 1 == 0)
            {
                this.changingAstreaState = true;

                gameStateManager.ActionsQueueState.EnqueueAfterAction(ChangeAstreaStateAfterActivatingHerDice(effectOwner, unitEffects));
                gameStateManager.SetActionsQueueState();
            }

            // The decrease goes through UnitEffects, so the returned amount is the untouched
            // input.
            unitEffects.IsEffectActiveAndDecreaseEffect(this, 1, true, false);

            if (effectAmountToSet == 1)
            {
                unitEffects.IsEffectActiveGetEffectInstance(this).PlayBlinkingFeedback();
            }

            return effectAmount;
        }

        private IEnumerator ChangeAstreaStateAfterActivatingHerDice(GameObject effectOwner, UnitEffects unitEffects)
        {
            // Waits three frames before acting; if the owner is no longer active in the hierarchy,
            // nothing is swapped and changingAstreaState stays set.
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            

            if (effectOwner.activeInHierarchy)
            {
                SpawnVFX(GetVFXOwnerPosition(effectOwner), 5f);
                if (IsVFXEnabled())
                {
                    PlayEffectActivationSFX();
                }
                CorruptedAnimalActivation corruptedAnimalActivation = effectOwner.GetComponent<CorruptedAnimalActivation>();
                CorruptedAnimalInitializer corruptedAnimalInitializer = effectOwner.GetComponent<CorruptedAnimalInitializer>();
                Dice diceToUse = null;
                SpriteControl spriteControl = effectOwner.GetComponent<SpriteControl>();

                // Both forms use element 1 of the starting effects and the die at the same
                // difficulty index, so the lists must be long enough for that index.
                int astreaLevelModifyEnemyDifficultyIndex = this.astreaLevel.GetDifficultyLevelModifyEnemiesHighestIndex();

                StartingEffect clockTickingEffect = this.stateOneAstreaCorruptedAnimalData.StartingEffectsList[astreaLevelModifyEnemyDifficultyIndex].startingEffects[1];
                Dice slowedTimeDice = this.stateOneAstreaCorruptedAnimalData.DiceList[astreaLevelModifyEnemyDifficultyIndex];
                StartingEffect distortedFlowEffect = this.stateTwoAstreaCorruptedAnimalData.StartingEffectsList[astreaLevelModifyEnemyDifficultyIndex].startingEffects[1];
                Dice acceleratedTimeDice = this.stateTwoAstreaCorruptedAnimalData.DiceList[astreaLevelModifyEnemyDifficultyIndex];

                // First form to second: swap the clock effect for the flow effect, use the second
                // form's die and data, and play Skill1 then loop Idle1; the else branch does the
                // reverse with Skill and Idle.
                if (this.stateOne)
                {
                    unitEffects.RemoveEffect(clockTickingEffect.Effect);
                    unitEffects.AddEffect(distortedFlowEffect.Effect, distortedFlowEffect.EffectAmount, true, true);

                    diceToUse = acceleratedTimeDice;

                    corruptedAnimalInitializer.CorruptedAnimalOverCorruption.Initialize(this.stateTwoAstreaCorruptedAnimalData);

                    spriteControl.PlayAnimationForced(AnimationType.Skill1, AnimationChangeType.StayInTheNewAnimationNotLooping, () =>
                    {
                        spriteControl.PlayAnimationForced(AnimationType.Idle1, AnimationChangeType.StayInTheNewAnimationLooping);
                    });
                }
                else
                {
                    unitEffects.RemoveEffect(distortedFlowEffect.Effect);
                    unitEffects.AddEffect(clockTickingEffect.Effect, clockTickingEffect.EffectAmount, true, true);

                    diceToUse = slowedTimeDice;

                    corruptedAnimalInitializer.CorruptedAnimalOverCorruption.Initialize(this.stateOneAstreaCorruptedAnimalData);

                    spriteControl.PlayAnimationForced(AnimationType.Skill, AnimationChangeType.StayInTheNewAnimationNotLooping, () =>
                    {
                        spriteControl.PlayAnimationForced(AnimationType.Idle, AnimationChangeType.StayInTheNewAnimationLooping);
                    });
                }

                //We need to store this list because if we wait until after we initialize the new dice face of the corrupted animal the list will be empty
                //this is because we remove from the list to not mark the dice face in case we play the feedback twice somehow
                List<DiceInstance> diceToReroll = corruptedAnimalActivation.GetDiceInstancesToRoll(false);
                corruptedAnimalActivation.InitializeWithoutStoreDiceWithoutResettingEmpowerAndHideDiceface(diceToUse);

                corruptedAnimalActivation.UpdateActionValueModifier();
                corruptedAnimalActivation.UpdateDiceInstances();
                GameStateManager gameStateManager = ReferenceSingleton<GameStateManager>.Instance;
                // During the draw dice state, each stored die joins the current roll and reports
                // its end to that state; a die starts rolling here only if another die is already
                // rolling.
                if (gameStateManager.CurrentState == gameStateManager.DrawDiceState)
                {
                    for (int i = 0; i < diceToReroll.Count; i++)
                    {
                        gameStateManager.DrawDiceState.AddDiceToRoll(diceToReroll[i]);
                        diceToReroll[i].SetupDiceToRoll(() =>
                        {
                            gameStateManager.DrawDiceState.OnRollingDiceEnded();
                        });
                        if (gameStateManager.DrawDiceState.IsAnyDiceRolling())
                        {
                            diceToReroll[i].DiceRolling.RollDice();
                        }
                    }
                }
                else
                {
                    // Outside the draw state, the reroll action reactivates the stored dice.
                    this.rerollAction.ExternalCast(diceToReroll, RollDiceActionType.REACTIVATE, null);
                }

                // Flipped before removal so the next swap goes the other way.
                this.stateOne = !this.stateOne;
                yield return new WaitForEndOfFrame();
                yield return new WaitForEndOfFrame();
                yield return new WaitForEndOfFrame();
                // RemoveEffect below answers a removal by adding the effect back at
                // startingAmount, which restarts the countdown; the guard is cleared only after
                // that.
                unitEffects.RemoveEffect(this, false);
                changingAstreaState = false;
            }
        }

        public override void RemoveEffect(int effectAmount, GameObject effectOwner)
        {
            // Adds this effect back to the owner with the starting count instead of letting it
            // end.
            effectOwner.GetComponent<UnitEffects>().AddEffect(this, startingAmount, true, false);
        }
    }
}
