/*
 * Corrupted lightning that, after the first hit of a single-target cast, runs the all-enemies
 * second-action logic on the current dice's action face.
 */
using UnityEngine;
using Astrea.Services;
using Astrea.GameElements;

namespace Astrea.BattleActions
{
	[CreateAssetMenu(fileName = "SharkRushAction", menuName = "Data/Battle/Battle Actions/Cellarius/Shark Rush Action")]
	public class SharkRushAction : CorruptedLightningAction
	{
		[Header("Action Specifics")]
		[SerializeField] private DiceSecondActionLogic_AllEnemies diceSecondActionLogic_AllEnemies;

		private DiceInstance diceInstance;

		public override void CastTargetAmount(GameObject target, int amount, GameObject source)
		{
			// Stored at call time because the hook runs later, inside the queued coroutine.
			diceInstance = BattleHandler.Instance.CurrentActionInstance as DiceInstance;
			base.CastTargetAmount(target, amount, source);
		}

		public override void SingleTargetCastAfterFirstCorruption(GameObject source)
		{
			diceSecondActionLogic_AllEnemies.OnDrop(diceInstance.ActionFace, null, source);
		}
	}
}
