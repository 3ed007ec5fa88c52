/*
 * Omen logic asset aimed at the active corrupted animals. A serialized mode picks one of three
 * outcomes: purify each one directly, corrupt each one directly, or pass the whole list to the
 * battle action's area cast.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea {
	[CreateAssetMenu(fileName = "BattleActionAreaEnemyOmenLogic", menuName = "Data/Battle/Omens System/Omen Logic/BattleActionAreaEnemy Omen Logic")]
	public class BattleActionAreaEnemyOmenLogic : OmenLogic {
		[Header("Enemies")]
		[SerializeField]
		private CurrentCorruptedAnimals currentCorruptedAnimals;
		[SerializeField]
		private DirectPurifyCorruptEnum directPurifyCorruptEnum;

		/// <summary>
		/// Returns the list object held by currentCorruptedAnimals itself, not a new list.
		/// </summary>
		public List<GameObject> GetTargets() {
			return currentCorruptedAnimals.activeCorruptedAnimals;
		}

		public override void ActivateOmen(Astrea.BattleActions.BattleAction battleAction, int actionValue, GameObject target = null, GameObject source = null, CorruptionPurifyModifierEnum corruptionPurifyModifierEnum = CorruptionPurifyModifierEnum.NONE, bool playSFX = false) {
			List<GameObject> targets = GetTargets();
			// The direct modes skip battleAction entirely and forward the modifier and the playSFX
			// flag to each CorruptionStats.
			if (directPurifyCorruptEnum == DirectPurifyCorruptEnum.DirectPurify) {
				for (int i = 0; i < targets.Count; i++) {
					// Each target is expected to carry a CorruptionStats component for this call
					// to reach it.
					targets[i].GetComponent<CorruptionStats>().Purify(actionValue, source, corruptionPurifyModifierEnum, playSFX);
				}
			} else if (directPurifyCorruptEnum == DirectPurifyCorruptEnum.DirectCorrupt) {
				for (int i = 0; i < targets.Count; i++) {
					targets[i].GetComponent<CorruptionStats>().Corrupt(actionValue, source, corruptionPurifyModifierEnum, playSFX);
				}
			} else {
				// Any other mode value ends up here, and the area cast gets neither the modifier
				// nor playSFX.
				battleAction.AreaCastTargetAmount(targets, actionValue, source);
			}
		}
	}
}
