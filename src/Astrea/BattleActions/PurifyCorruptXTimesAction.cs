/*
 * Forwards a single-target cast to the corrupted or the purified lightning action, chosen by the
 * corrupt flag, with the asset's fixed hit count.
 */
using UnityEngine;
using NaughtyAttributes;
using Astrea.GameElements;

namespace Astrea.BattleActions
{
	[CreateAssetMenu(fileName = "PurifyCorruptXTimesAction", menuName = "Data/Battle/Battle Actions/Purification Actions/PurifyCorruptXTimes Action")]
	public class PurifyCorruptXTimesAction : BattleAction
	{
		[Header("Purify Action")]
		[SerializeField, HideIf("corrupt")] private PurifiedLightningAction purifiedLightningAction;
		[SerializeField] private bool corrupt;
		[SerializeField, ShowIf("corrupt")] private CorruptedLightningAction corruptedLightningAction;
		[SerializeField] private int timesAmount;
		
		public int TimesAmount { get => timesAmount; }

		/// <summary>
		/// The incoming amount becomes the per-hit amount: timesAmount 3 and amount 2 queue three
		/// hits, each passing 2 on.
		/// </summary>
		public override void CastTargetAmount(GameObject target, int purifyCorruptAmount, GameObject source)
		{
			if (corrupt == true)
			{
				corruptedLightningAction.SingleTargetCastDefault(target, timesAmount, purifyCorruptAmount, source);
			}
			else
			{
				purifiedLightningAction.SingleTargetCastDefault(target, timesAmount, purifyCorruptAmount, source);
			}
		}
	}
}
