/*
 * Omen logic asset that applies a battle action to every active companion and to the player as
 * well. It builds that group and hands it, with the omen's value and source, to the action's area
 * cast.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea {
	[CreateAssetMenu(fileName = "BattleActionAreaAlliesOmenLogic", menuName = "Data/Battle/Omens System/Omen Logic/BattleActionAreaAllies Omen Logic")]
	public class BattleActionAreaAlliesOmenLogic : OmenLogic {
		[Header("Enemies")]
		[SerializeField]
		private CurrentCompanions currentCompanions;

		public override void ActivateOmen(Astrea.BattleActions.BattleAction battleAction, int actionValue, GameObject target = null, GameObject source = null, CorruptionPurifyModifierEnum corruptionPurifyModifierEnum = CorruptionPurifyModifierEnum.NONE, bool playSFX = false) {
			List<GameObject> targets = currentCompanions.ActiveCompanions.Duplicate();
			// The player is appended after the companions, so it is always the last entry in the
			// target list.
			targets.Add(ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject);
			battleAction.AreaCastTargetAmount(targets, actionValue, source);
		}
	}
}
