/*
 * Applies an omen's effect to one random corrupted animal that is not yet defeated. Defeat is read
 * from CorruptedAnimalCorruptionStats, while purify and corrupt go through CorruptionStats on the
 * chosen animal. Any enum value other than the two direct modes casts the battle action instead.
 * The target argument is ignored.
 */
using DemiLib;
using UnityEngine;
namespace Astrea
{
    [CreateAssetMenu(fileName = "BattleActionToRandomEnemyOmenLogic",
    menuName = "Data/Battle/Omens System/Omen Logic/BattleActionToRandomEnemy Omen Logic")]
    public class BattleActionToRandomEnemyOmenLogic : OmenLogic
    {
        [Header("Units")]
        [SerializeField]
        private CurrentCorruptedAnimals currentCorruptedAnimals;

        [SerializeField]
        private bool directPurify;

        [SerializeField]
        private DirectPurifyCorruptEnum directPurifyCorruptEnum;

        public override void ActivateOmen(BattleActions.BattleAction battleAction, int actionValue, GameObject target = null, GameObject source = null, CorruptionPurifyModifierEnum corruptionPurifyModifierEnum = CorruptionPurifyModifierEnum.NONE, bool playSFX = false)
        {
            GameObject targetToApplyOmen = null;
            // Defeated animals are removed from the list Duplicate returns before the pick, so
            // dead enemies are never chosen.
            var activeCorruptedAnimals = currentCorruptedAnimals.activeCorruptedAnimals.Duplicate();
            //REMOVE FROM THE LIST OF ENEMIES ALREADY DEAD
            activeCorruptedAnimals.RemoveAll(enemy => enemy.GetComponent<CorruptedAnimalCorruptionStats>().IsDefeated());

            // With no living enemies left, the omen has no effect.
            if (activeCorruptedAnimals.Count == 0)
            {
                return;
            }
            targetToApplyOmen = activeCorruptedAnimals.PickRandom();

            // Purify forces modifier NONE, while corrupt forwards the caller's modifier. Neither
            // plays sound.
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
