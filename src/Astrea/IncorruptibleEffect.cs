/*
 * Formats the localized description with the "until the start of your next turn" phrase, then adds
 * the appended text.
 */
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
	[CreateAssetMenu(fileName = "IncorruptibleEffect", menuName = "Data/Battle/Effects/Incorruptible Effect")]
	public class IncorruptibleEffect : Effect
	{
		public override string GetEffectDescription(int amount, GameObject effectOwner = null)
		{
			return Smart.Format(GetLocalizedDescription(),
				localizationManager.GetLocalizedUntilStartOfYourNextTurn())
			       + AppendedDescription();
		}
	}
}
