/*
 * Omen logic asset that casts the battle action with only the source. It ignores the value, the
 * target, the modifier and the sound flag.
 */
using UnityEngine;

namespace Astrea {
	[CreateAssetMenu(fileName = "BattleActionNoTargetOmenLogic", menuName = "Data/Battle/Omens System/Omen Logic/BattleActionNoTarget Omen Logic")]
	public class BattleActionNoTargetOmenLogic : OmenLogic {
		public override void ActivateOmen(Astrea.BattleActions.BattleAction battleAction, int actionValue, GameObject target = null, GameObject source = null, CorruptionPurifyModifierEnum corruptionPurifyModifierEnum = CorruptionPurifyModifierEnum.NONE, bool playSFX = false) {
			battleAction.Cast(source);
		}
	}
}
