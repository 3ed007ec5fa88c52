/*
 * Counts hits on an enemy and, when the count runs out, fires its basic dice and, if boosted, its
 * boost dice. Without saiphsHelp only player-sourced hits count; with it, any source counts. In
 * both modes, hits are ignored while an activation is pending. Each counted hit lowers the stack
 * by one. The hit that reaches zero instead sets the pending flag and removes the effect;
 * RemoveEffect re-adds it at startingAmount while the owner is not defeated. It then marks the
 * effect and queues one BasicDiceActivation coroutine, or two when the owner is boosted. The
 * coroutine plays a Skill animation for vengefulStab, otherwise Attack, and clears the flag three
 * frames after the dice finish. MeissaPurified raises an event once per battle setup when the
 * owner is defeated. Its bool tells whether the player side did it. The NonSerialized fields live
 * on the shared effect asset.
 */
using Astrea.BattleActions;
using GalreNia;
using GalreNia.Events;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;
using System.Collections;
using NaughtyAttributes;

namespace Astrea
{
	[CreateAssetMenu(fileName = "VengefulStabEffect", menuName = "Data/Battle/Effects/Enemy/VengefulStab Effect")]
	public class VengefulStabEffect : Effect
	{
		[Header("Vengeful Stab")]
		[SerializeField] private float vengefulStabSFXDelay;
		[SerializeField] private bool vengefulStab;
		
		[Header("Meissa Battle")]
		[SerializeField] private bool uncontrollableMeissa;
		/// <summary>
		/// Raised at most once after Initialize, with true when the source is null, the player or
		/// companions.
		/// </summary>
		[SerializeField, ShowIf("uncontrollableMeissa")] private BoolEvent OnMeissaPurifiedByPlayer;
		/// <summary>
		/// Switches the source filter from player-only to any source.
		/// </summary>
		[SerializeField] private bool saiphsHelp;
		
		[System.NonSerialized]
		private bool alreadyActivated;
		[System.NonSerialized]
		private int startingAmount;
		[System.NonSerialized]
		private bool defeatAlreadyComputed;

		public override string GetEffectDescription(int amount, GameObject effectOwner = null)
		{
			string description = GetLocalizedDescription();
			// The extra line is appended before formatting, so its placeholders receive the same
			// startingAmount and amount values.
			if (uncontrollableMeissa)
			{
				description += "\n" + localizationManager.GetLocalizedString("UncontrollableMeissa_D2");
			}
			description = Smart.Format(description, startingAmount, amount);
			return description;
		}

		public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
		{
			alreadyActivated = false;
			startingAmount = effectAmount;
			if (uncontrollableMeissa)
			{
				defeatAlreadyComputed = false;
			}
		}

		public override int ActivateEffectWithSource(int effectAmount, GameObject effectOwner, GameObject source)
		{
			if (saiphsHelp)
			{
				if (alreadyActivated)
				{
					return effectAmount;
				}
			}
			else if (!ReferenceSingleton<BattleHandler>.Instance.IsSourcePlayer(source) || alreadyActivated)
			{
				return effectAmount;
			}
			
			UnitEffects unitEffects = effectOwner.GetComponent<UnitEffects>();
			// Example: startingAmount 2 means the first player hit gives 1 (blink) and the second
			// triggers the dice.
			int resultAmount = effectAmount-1;
			
			if (effectAmount-1 == 0)
			{
				alreadyActivated = true;
				// The stack is reset before the dice are queued, so the owner shows a fresh count
				// while the attack plays.
				unitEffects.RemoveEffect(this);
				unitEffects.IsEffectActive(this, appendOnList: true);
				CorruptedAnimalActivation basicDiceActivation = effectOwner.GetComponent<CorruptedAnimalActivation>();
				ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(BasicDiceActivation(effectOwner, true));
				if (basicDiceActivation.IsBoosted)
				{
					ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(BasicDiceActivation(effectOwner, false));
				}
			}
			else
			{
				unitEffects.IsEffectActiveAndDecreaseEffect(this, 1, true);
			}

			if (resultAmount == 1)
			{
				unitEffects.IsEffectActiveGetEffectInstance(this).PlayBlinkingFeedback();
			}

			// Returns the incoming amount; the count itself is changed only through the
			// UnitEffects calls above.
			return effectAmount;
		}

		private IEnumerator BasicDiceActivation(GameObject effectOwner, bool basic)
		{
			if (!effectOwner.GetComponent<CorruptionStats>().IsDefeated())
			{
				CorruptedAnimalActivation ca = effectOwner.GetComponent<CorruptedAnimalActivation>();
				yield return new WaitForSeconds(0.2f);
				
				if (vengefulStab)
				{
					InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance, 
						vengefulStabSFXDelay, () => { PlayEffectActivationSFX(); });
				}

				// Skill animation for vengefulStab, plain Attack otherwise; the SFX delay applies
				// only to vengefulStab.
				AnimationType animationType = vengefulStab ? AnimationType.Skill : AnimationType.Attack;

				if (basic)
				{
					yield return ca.BasicDiceActivation(animationType);
				}
				else
				{
					yield return ca.BoostDiceActivation(animationType);
				}
				// Three frames pass before the flag clears, so hits that land while the dice
				// resolve are still ignored.
				yield return new WaitForEndOfFrame();
				yield return new WaitForEndOfFrame();
				yield return new WaitForEndOfFrame();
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

		public void MeissaPurified(GameObject source, CorruptedAnimalCorruptionStats corruptedAnimalCorruptionStats)
		{
			// Cheap early exit; the same flag is checked again inside the delayed callback.
			if (defeatAlreadyComputed)
			{
				return;
			}

			// Waits two frames past the battle handler's corruption-update delay so IsDefeated
			// reflects the hit that called this.
			InvokeAlternatives.InvokeAfterMultipleFrames(ReferenceSingleton<CoroutineHandler>.Instance,
				ReferenceSingleton<BattleHandler>.Instance.FramesToWaitToUpdateCorruption + 2, 
				() =>
				{
					// Several calls can be scheduled before the first one runs, so this recheck
					// keeps the event to a single raise.
					if (!defeatAlreadyComputed && corruptedAnimalCorruptionStats.IsDefeated())
					{
						defeatAlreadyComputed = true;
						OnMeissaPurifiedByPlayer.Raise(source == null || ReferenceSingleton<BattleHandler>.Instance.IsSourcePlayer(source) ||
						                               ReferenceSingleton<BattleHandler>.Instance.IsSourceCompanions(source));
					}
				});
		}
	}
}
