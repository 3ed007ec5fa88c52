/*
 * Omen logic asset aimed at every unit that CurrentActiveUnits reports. A serialized mode either
 * purifies each unit directly, corrupts each one directly, or passes the list to the battle
 * action's area cast.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea {
	[CreateAssetMenu(fileName = "BattleActionAreaOmenLogic", menuName = "Data/Battle/Omens System/Omen Logic/BattleActionArea Omen Logic")]
	public class BattleActionAreaOmenLogic : OmenLogic {
		[Header("Units")]
		[SerializeField]
		private CurrentActiveUnits currentActiveUnits;
		[SerializeField]
		private DirectPurifyCorruptEnum directPurifyCorruptEnum;

		public override void ActivateOmen(Astrea.BattleActions.BattleAction battleAction, int actionValue, GameObject target = null, GameObject source = null, CorruptionPurifyModifierEnum corruptionPurifyModifierEnum = CorruptionPurifyModifierEnum.NONE, bool playSFX = false) {
			List<GameObject> targets = currentActiveUnits.GetCurrentActiveUnits();
			// The two direct modes pass different argument sets: Purify gets only the value and
			// the source, while Corrupt also gets the modifier. Neither of them gets playSFX.
			if (directPurifyCorruptEnum == DirectPurifyCorruptEnum.DirectPurify) {
				for (int i = 0; i < targets.Count; i++) {
					targets[i].GetComponent<CorruptionStats>().Purify(actionValue, source);
				}
			} else if (directPurifyCorruptEnum == DirectPurifyCorruptEnum.DirectCorrupt) {
				for (int i = 0; i < targets.Count; i++) {
					targets[i].GetComponent<CorruptionStats>().Corrupt(actionValue, source, corruptionPurifyModifierEnum);
				}

			} else {
				// Fallback for any other mode value, which ignores the modifier and playSFX.
				battleAction.AreaCastTargetAmount(targets, actionValue, source);
			}
		}
	}
}
