/*
 * Applies an omen's effect to one randomly chosen companion that is not yet defeated. Depending on
 * the enum, it purifies, corrupts or casts the battle action with actionValue; the target argument
 * is ignored.
 */
using DemiLib;
using UnityEngine;
namespace Astrea
{
    [CreateAssetMenu(fileName = "BattleActionToRandomCompanionOmenLogic",
    menuName = "Data/Battle/Omens System/Omen Logic/BattleActionToRandomCompanionOmen Logic")]
    public class BattleActionToRandomCompanionOmenLogic : OmenLogic
    {
        [Header("Units")]
        [SerializeField]
        private CurrentCompanions currentCompanions;

        [SerializeField]
        private DirectPurifyCorruptEnum directPurifyCorruptEnum;

        public override void ActivateOmen(BattleActions.BattleAction battleAction, int actionValue, GameObject target = null, GameObject source = null, CorruptionPurifyModifierEnum corruptionPurifyModifierEnum = CorruptionPurifyModifierEnum.NONE, bool playSFX = false)
        {
            GameObject targetToApplyOmen = null;
            // Defeated companions are dropped from the list returned by Duplicate before picking,
            // so the random pick only lands on a companion still in play.
            var activeCompanions = currentCompanions.ActiveCompanions.Duplicate();
            //REMOVE FROM THE LIST OF COMPANIONS ALREADY DEFEATED
            activeCompanions.RemoveAll(enemy => enemy.GetComponent<CorruptionStats>().IsDefeated());

            // When every companion is defeated or none are present, the omen has no effect.
            if (activeCompanions.Count == 0)
            {
                return;
            }
            targetToApplyOmen = activeCompanions.PickRandom();

            // Purify ignores the caller's modifier and uses NONE, while corrupt forwards it.
            // Neither plays sound.
            if (directPurifyCorruptEnum == DirectPurifyCorruptEnum.DirectPurify)
            {
                targetToApplyOmen.GetComponent<CorruptionStats>().Purify(actionValue, source, CorruptionPurifyModifierEnum.NONE, false);
                return;
            }

            if (directPurifyCorruptEnum == DirectPurifyCorruptEnum.DirectCorrupt)
            {
                targetToApplyOmen.GetComponent<CorruptionStats>().Corrupt(actionValue, source, corruptionPurifyModifierEnum, false);
                return;
            }
            battleAction.CastTargetAmount(targetToApplyOmen, actionValue, source);
        }
    }
}
