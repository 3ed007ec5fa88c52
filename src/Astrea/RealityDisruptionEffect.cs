/*
 * Drives a looping lightning attack that grows the effect afterward. The description fills the
 * localized text with a "start of enemies' turn" clause, the amount or X when NO_VALUE, and a
 * "then increase" phrase. On activation, the owner loops its skill-idle animation. After
 * delayToStartCorruptedLightningAction, a pooled VFX is taken and its emission switched on, if VFX
 * are enabled. The random lightning action is cast amount times with that same delay. Its
 * completion callback turns the VFX off and returns it to the pool after 3s, forces the owner back
 * to idle, and adds realityDisruptionIncreaseAmount to this effect. The returned amount is
 * unchanged; growth only comes through that later AddEffect.
 */
using Astrea.BattleActions;
using GalreNia;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
	[CreateAssetMenu(fileName = "RealityDisruptionEffect", menuName = "Data/Battle/Effects/Enemy/RealityDisruption Effect")]
	public class RealityDisruptionEffect : Effect
	{
		[Header("Unstable Cloud Effect")]
		[SerializeField] private RandomAllTargetsLightningAction randomCorruptedLightningAction;
		[SerializeField] private float delayToStartCorruptedLightningAction;
		[SerializeField] private int realityDisruptionIncreaseAmount;
		
		[Header("Description")]
		[SerializeField] private BattleAction meteorRainAction;

		public override string GetEffectDescription(int amount, GameObject effectOwner = null)
		{
			string amountString = amount.ToString();
			if (amount == EffectsValues.NO_VALUE)
			{
				amountString = localizationManager.GetLocalizedX();
			}
			return Smart.Format(GetLocalizedDescription(),
				localizationManager.GetLocalizedAtTheStartOfEnemiesTurn(false),
				amountString,
				localizationManager.GetLocalizedThenIncreaseEffect(this, 1)) + AppendedDescription();
		}

		public override int ActivateEffect(int amount, GameObject effectOwner)
		{
			SpriteControl spriteControl = effectOwner.GetComponent<SpriteControl>();
			spriteControl.PlayAnimation(AnimationType.SkillIdle, AnimationChangeType.StayInTheNewAnimationLooping);
			
			// Captured by both callbacks, so the completion callback sees the instance the delayed
			// callback created; it stays null if VFX are off or the delayed callback has not run.
			GameObject vfx = null;
			
			InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance, delayToStartCorruptedLightningAction,
				() =>
				{
					if (IsVFXEnabled())
					{
						vfx = GetVFX(
							GetVFXOwnerPosition(effectOwner),
							storeDelay: 0f);
						vfx.GetComponent<ParticleEmissionController>().SetActive(true);
					}
				});

			randomCorruptedLightningAction.CastAmountWithActionAndDelayToStart(amount, effectOwner, delayToStartCorruptedLightningAction, null,
				() =>
				{
					// The null check keeps the pool return from running when no VFX instance was
					// made.
					if (IsVFXEnabled() && vfx != null)
					{
						vfx.GetComponent<ParticleEmissionController>().SetActive(false);
						ReferenceSingleton<PoolHandler>.Instance.StoreObject(vfx, 3f);
					}
					spriteControl.PlayAnimationForced(AnimationType.Idle, AnimationChangeType.StayInTheNewAnimationLooping);
					// The stack increase happens only after the lightning finishes, not at
					// activation time.
					effectOwner.GetComponent<UnitEffects>().AddEffect(this, realityDisruptionIncreaseAmount,
                    true, true);
				}, null);
			return amount;
		}
	}
}
