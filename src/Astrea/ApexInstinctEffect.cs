/*
 * Describes a purify reaction to playing a virtue and, on activation, hands the purify action and
 * amount to the omen logic, returning the amount unchanged.
 */
using Astrea.BattleActions;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
	[CreateAssetMenu(fileName = "ApexInstinctEffect", menuName = "Data/Battle/Effects/Cellarius/ApexInstinct Effect")]
	public class ApexInstinctEffect : Effect
	{
		[Header("Apex Instinct Influence")]
		[SerializeField] private PurifyAction purifyAction;
		[SerializeField] private OmenLogic omenLogic;
		
		public override string GetEffectDescription(int amount, GameObject effectOwner = null)
		{
			return Smart.Format(localizationManager.GetLocalizedWheneverPlayAVirtue(),
				purifyAction.GetActionDescription(amount).LowercaseFirst());
		}

		public override int ActivateEffect(int amount, GameObject effectOwner)
		{
			omenLogic.ActivateOmen(purifyAction, amount);
			return amount;
		}
	}
}
