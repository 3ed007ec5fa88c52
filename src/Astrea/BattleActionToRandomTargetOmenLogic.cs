/*
 * Casts the battle action with actionValue on one unit picked at random from the currently active
 * units. There is no purify or corrupt mode, and the target argument is ignored.
 */
using UnityEngine;
namespace Astrea
{
    [CreateAssetMenu(fileName = "BattleActionToRandomTargetOmenLogic",
    menuName = "Data/Battle/Omens System/Omen Logic/BattleActionToRandomTarget Omen Logic")]
    public class BattleActionToRandomTargetOmenLogic : OmenLogic
    {
        [Header("Units")]
        [SerializeField]
        private CurrentActiveUnits currentActiveUnits;
        public override void ActivateOmen(BattleActions.BattleAction battleAction, int actionValue, GameObject target = null, GameObject source = null, CorruptionPurifyModifierEnum corruptionPurifyModifierEnum = CorruptionPurifyModifierEnum.NONE, bool playSFX = false)
        {
            GameObject randomTarget = null;
            randomTarget = currentActiveUnits.GetCurrentActiveUnits().PickRandom();
            battleAction.CastTargetAmount(randomTarget, actionValue, source);
        }
    }
}
