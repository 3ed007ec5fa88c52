/*
 * Omen logic asset that applies a battle action to the active companions only, through the
 * action's area cast with the omen's value and source.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea {
	[CreateAssetMenu(fileName = "BattleActionAreaCompanionOmenLogic", menuName = "Data/Battle/Omens System/Omen Logic/BattleActionAreaCompanion Omen Logic")]
	public class BattleActionAreaCompanionOmenLogic : OmenLogic {
		[Header("Enemies")]
		[SerializeField]
		private CurrentCompanions currentCompanions;

		public override void ActivateOmen(Astrea.BattleActions.BattleAction battleAction, int actionValue, GameObject target = null, GameObject source = null, CorruptionPurifyModifierEnum corruptionPurifyModifierEnum = CorruptionPurifyModifierEnum.NONE, bool playSFX = false) {
			// Unlike the allies variant, no player is added here, and the ActiveCompanions list
			// itself is what the area cast receives.
			List<GameObject> targets = currentCompanions.ActiveCompanions;
			battleAction.AreaCastTargetAmount(targets, actionValue, source);
		}
	}
}
