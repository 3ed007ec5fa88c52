/*
 * Omen logic asset that casts the battle action with the omen's value and source. It ignores the
 * target, the modifier and the sound flag.
 */
using UnityEngine;

namespace Astrea {
	[CreateAssetMenu(fileName = "BattleActionNoTargetAmountOmenLogic", menuName = "Data/Battle/Omens System/Omen Logic/BattleActionNoTargetAmount Omen Logic")]
	public class BattleActionNoTargetAmountOmenLogic : OmenLogic {
		public override void ActivateOmen(Astrea.BattleActions.BattleAction battleAction, int actionValue, GameObject target = null, GameObject source = null, CorruptionPurifyModifierEnum corruptionPurifyModifierEnum = CorruptionPurifyModifierEnum.NONE, bool playSFX = false) {
			// No target list is built, so what the amount hits is up to CastAmount.
			battleAction.CastAmount(actionValue, source);
		}
	}
}
