/*
 * Counts down enemy-side activations and then rerolls the owner's non-basic dice. Activations are
 * ignored in three cases: right after the start- or end-player-turn states, during the enemy turn,
 * or while a reroll is pending. Each counted activation lowers the stack by one without removing
 * it at zero. Reaching zero queues ActivateUnpredictable after the current action. The coroutine
 * rerolls the dice, removes the effect and, after 0.1s, clears the pending flag. RemoveEffect
 * re-adds the effect at startingAmount while the owner is not defeated, so the countdown can start
 * over. The NonSerialized fields live on the shared effect asset, not per unit.
 */
using System.Collections;
using System.Collections.Generic;
using Astrea.BattleActions;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
	[CreateAssetMenu(fileName = "UnpredictableEffect", menuName = "Data/Battle/Effects/Enemy/Unpredictable Effect")]
	public class UnpredictableEffect : Effect
	{
		[Header("Reactive Specifics")]
		[SerializeField] private RerollAction rerollAction;
		[System.NonSerialized]
		private bool alreadyActivated;
		[System.NonSerialized]
		private int startingAmount;

		public override string GetEffectDescription(int amount, GameObject effectOwner = null)
		{
			return Smart.Format(GetLocalizedDescription(), startingAmount, amount);
		}

		public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
		{
			alreadyActivated = false;
			startingAmount = effectAmount;
		}

		public override int ActivateEffect(int effectAmount, GameObject effectOwner)
		{
			GameStateManager gameStateManager = ReferenceSingleton<GameStateManager>.Instance;
			// The PreviouslyGameState checks skip activations caused by the player's own turn
			// transitions.
			if (gameStateManager.PreviouslyGameState == gameStateManager.StartPlayerTurnState ||
				gameStateManager.PreviouslyGameState == gameStateManager.EndPlayerTurnState ||
				ReferenceSingleton<TurnManager>.Instance.CurrentTurn == ReferenceSingleton<TurnManager>.Instance.EnemyTurn
				|| alreadyActivated)
			{
				return effectAmount;
			}

			UnitEffects unitEffects = effectOwner.GetComponent<UnitEffects>();
			int resultAmount = effectAmount - 1;

			// Same test as resultAmount == 0. With startingAmount 3: 3 gives 2, 2 gives 1 (blink),
			// and 1 gives 0, which triggers the reroll.
			if (effectAmount - 1 == 0)
			{
				alreadyActivated = true;
				ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAfterAction(
					ActivateUnpredictable(effectOwner, unitEffects));
				// In the precision action state the reroll stays queued without switching states.
				if (ReferenceSingleton<GameStateManager>.Instance.CurrentState !=
					ReferenceSingleton<GameStateManager>.Instance.PrecisionActionState)
				{
					ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
				}
			}
			// removeOnZero is false so the effect survives until the coroutine removes it after
			// the reroll.
			unitEffects.IsEffectActiveAndDecreaseEffect(this, 1, removeOnZero: false);
			
			if (resultAmount == 1)
			{
				unitEffects.IsEffectActiveGetEffectInstance(this).PlayBlinkingFeedback();
			}
			return resultAmount;
		}

		private IEnumerator ActivateUnpredictable(GameObject effectOwner, UnitEffects unitEffects)
		{
			// Waits three frames before checking defeat, letting the triggering action settle
			// first.
			for (int i = 0; i < 3; i++)
			{
				yield return new WaitForEndOfFrame();
			}
			if (!effectOwner.GetComponent<CorruptionStats>().IsDefeated())
			{
				PlayEffectActivationSFX();
				GameStateManager gameStateManager = ReferenceSingleton<GameStateManager>.Instance;
				var drawDiceState = gameStateManager.DrawDiceState;
				List<DiceInstance> diceToRoll =
					effectOwner.GetComponent<CorruptedAnimalActivation>().GetDiceInstancesToRoll(isBasicDice: false);
				// During the draw phase the dice join the ongoing draw roll; each reports back to
				// the draw state when its roll ends.
				if (gameStateManager.CurrentState == drawDiceState)
				{
					for (int i = 0; i < diceToRoll.Count; i++)
					{
						drawDiceState.AddDiceToRoll(diceToRoll[i]);
						diceToRoll[i].SetupDiceToRoll(() =>
						{
							drawDiceState.OnRollingDiceEnded();
						});
						// Starts this die's roll only if the draw state already has a die rolling;
						// otherwise it is only added to the roll list.
						if (ReferenceSingleton<GameStateManager>.Instance.DrawDiceState.IsAnyDiceRolling())
						{
							diceToRoll[i].DiceRolling.RollDice();
						}
					}
				}
				else
				{
					// Outside the draw phase the dice go through the reroll action as an external
					// reroll.
					rerollAction.ExternalCast(diceToRoll, rollDiceActionType: RollDiceActionType.EXTERNALREROLL);
				}
				
				SpawnVFX(GetVFXOwnerPosition(effectOwner), 4);
				unitEffects.RemoveEffect(this);
				yield return new WaitForSeconds(0.1f);
				// Only reached when the owner is not defeated, so for a defeated owner the flag
				// stays set.
				alreadyActivated = false;
			}
		}

		public override void RemoveEffect(int effectAmount, GameObject effectOwner)
		{
			if (!effectOwner.GetComponent<CorruptionStats>().IsDefeated())
			{
				effectOwner.GetComponent<UnitEffects>().AddEffect(this, startingAmount);
			}
		}
	}
}
