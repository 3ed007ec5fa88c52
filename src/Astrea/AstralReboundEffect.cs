/*
 * Holds a one-shot flag that is set when the effect is initialized during a player-owned action
 * and consumed by the first check afterward.
 */
using UnityEngine;

namespace Astrea
{
	[CreateAssetMenu(fileName = "AstralReboundEffect", menuName = "Data/Battle/Effects/Player/AstralRebound Effect")]
	public class AstralReboundEffect : Effect
	{
		[System.NonSerialized]
		private bool astralReboundJustApplied = false;

		public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
		{
			if (ReferenceSingleton<BattleHandler>.Instance.CurrentActionInstance.DiceOwnerEnum == DiceOwnerEnum.PLAYER)
			{
				// Enemy-owned actions leave the flag as it was, so only player dice arm it.
				astralReboundJustApplied = true;
			}
		}

		/// <summary>
		/// Read-and-clear: the first call after arming returns true, and every later call returns
		/// false until the next arming.
		/// </summary>
		public bool CheckAstralReboundJustApplied()
		{
			if (astralReboundJustApplied)
			{
				astralReboundJustApplied = false;
				return true;
			}
			return false;
		}
	}
}
