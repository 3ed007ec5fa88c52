/*
 * Applies corruption from a source unit to one target or to a list of targets. Every entry point
 * first runs the same once-per-call steps: single-time Sothis omens with the raw amount, the
 * ApianSkyFallAmount bump, the critical and corrupted-enhance adjustments, then SFX. The plain and
 * pierce entry points also enqueue the normal purify/corrupt coroutine action and switch
 * GameStateManager to ActionsQueueState. The XTime entry points skip that step;
 * CorruptedLightningAction's queued coroutines call them once per hit. DefaultCast then handles
 * each target with frenzy doubling, VFX, CorruptionStats.Corrupt and the per-target omens.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea.BattleActions
{
	[CreateAssetMenu(fileName = "CorruptAction", menuName = "Data/Battle/Battle Actions/Purification Actions/Corrupt Action")]
	public class CorruptAction : BattleAction
	{
		[Header("Player Omen")]
		[SerializeField] private MiscOmensHandler miscOmensHandler;
		[SerializeField] private SothisOmensHandler sothisOmensHandler;

		[Header("Player Effects List")]
		[SerializeField] private PlayerEffectsList playerEffectsList;

		public override void CastTargetAmount(GameObject target, int corruptAmount, GameObject source)
		{
			SingleTargetCast(target, corruptAmount, source);
		}

		/// <summary>
		/// The single-time omens get the amount before CheckCorruptCritical and
		/// CheckCorruptedEnhanceOnPlayer change it, while DefaultCast and its omens get the
		/// adjusted value.
		/// </summary>
		private void SingleTargetCast(GameObject target, int corruptAmount, GameObject source, CorruptionPurifyModifierEnum corruptionPurifyModifierEnum = CorruptionPurifyModifierEnum.NONE)
		{
			ActivateOnCorruptAfflictionSingleTimeOmens(corruptAmount, source);
			IncreaseApianSkyfallAmount(source);

			corruptAmount = CheckCorruptCritical(corruptAmount, source);
			corruptAmount = CheckCorruptedEnhanceOnPlayer(corruptAmount, source);

			PlaySFX();
			EnterActionQueueState();
			DefaultCast(target, corruptAmount, source, corruptionPurifyModifierEnum);
		}

		private void EnterActionQueueState()
		{
			GameStateManager gameStateManager = GameStateManager.Instance;
			gameStateManager.ActionsQueueState.EnqueueNormalPurifyCorruptCoroutineAction();
			gameStateManager.SetState(gameStateManager.ActionsQueueState);
		}

		public void CastTargetAmountPierce(GameObject target, int corruptAmount, GameObject source)
		{
			SingleTargetCast(target, corruptAmount, source, CorruptionPurifyModifierEnum.PIERCE);
		}

		/// <summary>
		/// Called once per lightning hit, so each call repeats the omen and ApianSkyFallAmount
		/// steps: a three-hit lightning raises ApianSkyFallAmount by three. No pierce modifier can
		/// be passed here.
		/// </summary>
		public void CastTargetAmountXTime(GameObject target, int corruptAmount, GameObject source)
		{
			ActivateOnCorruptAfflictionSingleTimeOmens(corruptAmount, source);
			IncreaseApianSkyfallAmount(source);

			corruptAmount = CheckCorruptCritical(corruptAmount, source);
			corruptAmount = CheckCorruptedEnhanceOnPlayer(corruptAmount, source);

			PlaySFX();
			DefaultCast(target, corruptAmount, source);
		}

		public override void AreaCastTargetAmount(List<GameObject> targets, int corruptAmount, GameObject source)
		{
			AreaTargetCast(targets, corruptAmount, source);
		}

		/// <summary>
		/// The adjustment steps run once for the whole list, so every target gets the same critical
		/// result. With an empty list the omens, SkyFall bump, SFX and state switch still happen,
		/// but nothing is corrupted.
		/// </summary>
		private void AreaTargetCast(List<GameObject> targets, int corruptAmount, GameObject source, CorruptionPurifyModifierEnum corruptionPurifyModifierEnum = CorruptionPurifyModifierEnum.NONE)
		{
			ActivateOnCorruptAfflictionSingleTimeOmens(corruptAmount, source);
			IncreaseApianSkyfallAmount(source);

			corruptAmount = CheckCorruptCritical(corruptAmount, source);
			corruptAmount = CheckCorruptedEnhanceOnPlayer(corruptAmount, source);

			PlaySFX();
			EnterActionQueueState();
			for (int i = 0; i < targets.Count; i++)
			{
				DefaultCast(targets[i], corruptAmount, source, corruptionPurifyModifierEnum);
			}
		}

		public void AreaCastTargetAmountPierce(List<GameObject> targets, int corruptAmount, GameObject source)
		{
			AreaTargetCast(targets, corruptAmount, source, CorruptionPurifyModifierEnum.PIERCE);
		}

		public void AreaCastTargetAmountXTime(List<GameObject> targets, int corruptAmount, GameObject source)
		{
			ActivateOnCorruptAfflictionSingleTimeOmens(corruptAmount, source);
			IncreaseApianSkyfallAmount(source);

			corruptAmount = CheckCorruptCritical(corruptAmount, source);
			corruptAmount = CheckCorruptedEnhanceOnPlayer(corruptAmount, source);

			PlaySFX();
			for (int i = 0; i < targets.Count; i++)
			{
				DefaultCast(targets[i], corruptAmount, source);
			}
		}

		/// <summary>
		/// Player sources test the first condition before Fierce Squall, so at most one of the two
		/// critical checks runs; enemy sources use their CorruptedAnimalEffects. Any other source,
		/// or a player source with neither effect, gets the amount back unchanged.
		/// </summary>
		private int CheckCorruptCritical(int corruptAmount, GameObject source)
		{
			if (BattleHandler.Instance.IsSourcePlayer(source))
			{
				PlayerEffects playerEffects = source.GetComponent<PlayerEffects>();

				if (playerEffects.IsPlayerCriticalIridescentLightAndCorruptComesFromConfuse())
				{
					return playerEffects.IsPlayerCriticalCheckCritical(corruptAmount);
				}
				// Fierce Squall Passive
				else if (playerEffects.IsPlayerFierceSquall(false))
				{
					return playerEffects.IsPlayerCriticalCheckCritical(corruptAmount, true);
				}
			}
			else if (BattleHandler.Instance.IsSourceEnemy(source))
			{
				return source.GetComponent<CorruptedAnimalEffects>().IsEnemyCriticalCorruptionCheckCritical(corruptAmount);
			}

			return corruptAmount;
		}

		/// <summary>
		/// Runs after the critical check and only when the amount is exactly 1, so a critical that
		/// already raised it skips this. The effect is read from BattleHandler.PlayerGameObject
		/// rather than the source, and NewCorruptionValue replaces the amount instead of adding to
		/// it.
		/// </summary>
		private int CheckCorruptedEnhanceOnPlayer(int corruptAmount, GameObject source)
		{
			if (BattleHandler.Instance.IsSourcePlayer(source) && corruptAmount == 1)
			{
				PlayerEffects playerEffects = BattleHandler.Instance.PlayerGameObject.GetComponent<PlayerEffects>();
				if (playerEffects.IsCorruptedEnhanceActiveAndDecreaseEffect())
				{
					corruptAmount = playerEffects.GetCorruptedEnhanceEffect().NewCorruptionValue;
				}
			}

			return corruptAmount;
		}

		private void IncreaseApianSkyfallAmount(GameObject source)
		{
			// Counts any non-null source that is not an enemy, not only the player; IsSourceEnemy
			// is evaluated before the null test, so it also receives null sources.
			if (!BattleHandler.Instance.IsSourceEnemy(source) && source != null)
			{
				BattleHandler.Instance.PlayerDiceHolder.ApianSkyFallAmount += 1;
			}
		}

		private void ActivateOnCorruptAfflictionSingleTimeOmens(int corruptAmount, GameObject source)
		{
			if (BattleHandler.Instance.IsSourcePlayer(source))
			{
				sothisOmensHandler.ActivateOnCorruptAfflictionSingleTimeOmens(corruptAmount);
			}
		}

		/// <summary>
		/// corruptAmount is an int passed by value, so frenzy doubles it for this target only and
		/// the doubling does not compound across an area cast's targets. Example: 1 raised to 3 by
		/// corrupted enhance becomes 6 under frenzy, and the omens below all see 6.
		/// </summary>
		private void DefaultCast(GameObject target, int corruptAmount, GameObject source, CorruptionPurifyModifierEnum corruptionPurifyModifierEnum = CorruptionPurifyModifierEnum.NONE)
		{
			if (BattleHandler.Instance.IsSourcePlayer(source) && BattleHandler.Instance.PlayerGameObject.GetComponent<UnitEffects>().IsEffectActive(playerEffectsList.FrenzyActiveEffect))
			{
				corruptAmount *= 2;
			}

			SpawnVFX(GetVFXOwnerPosition(target), 3);

			target.GetComponent<CorruptionStats>().Corrupt(corruptAmount, source, corruptionPurifyModifierEnum);

			if (!BattleHandler.Instance.IsSourceEnemy(source) && source != null)
			{
				if (BattleHandler.Instance.IsTargetEnemy(target))
				{
					miscOmensHandler.ActivateOnCorruptEnemyOmens(target, corruptAmount);
					sothisOmensHandler.ActivateOnCorruptAfflictionEnemyMultipleTimesOmens(corruptAmount);
				}

				miscOmensHandler.ActivateOnCorruptOmens(target, corruptAmount);
			}

			if (BattleHandler.Instance.IsSourcePlayer(source))
			{
				sothisOmensHandler.ActivateOnCorruptAfflictionMultipleTimesOmens(target, corruptAmount);
			}
		}
	}
}
