/*
 * Sends an omen's effect to the corrupted animal with the lowest corruption. With directPurify
 * set, it purifies that animal by actionValue and forwards the caller's source, modifier and
 * playSFX. Otherwise it casts the battle action on the animal with actionValue. It does nothing
 * when no corrupted animals are active or no lowest one is found.
 */
using UnityEngine;
namespace Astrea
{
    [CreateAssetMenu(fileName = "BattleActionToEnemyWithLowestCorruptionOmenLogic",
    menuName = "Data/Battle/Omens System/Omen Logic/BattleActionToEnemyWithLowestCorruption Omen Logic")]
    public class BattleActionToEnemyWithLowestCorruptionOmenLogic : OmenLogic
    {
        [Header("Units")]
        [SerializeField]
        private CurrentCorruptedAnimals currentCorruptedAnimals;

        [SerializeField]
        private bool directPurify;

        public override void ActivateOmen(BattleActions.BattleAction battleAction, int actionValue, GameObject target = null, GameObject source = null, CorruptionPurifyModifierEnum corruptionPurifyModifierEnum = CorruptionPurifyModifierEnum.NONE, bool playSFX = false)
        {
            if (currentCorruptedAnimals.activeCorruptedAnimals.Count == 0)
            {
                return;
            }

            GameObject enemyLowestCorruption = currentCorruptedAnimals.GetEnemyWithLowestCorruption();
            if (enemyLowestCorruption == null)
            {
                return;
            }
            // This branch keeps the caller's modifier and sound flag, while the cast path passes
            // only target, amount and source.
            if (directPurify)
            {
                enemyLowestCorruption.GetComponent<CorruptionStats>().Purify(actionValue, source, corruptionPurifyModifierEnum, playSFX);
                return;
            }
            battleAction.CastTargetAmount(enemyLowestCorruption, actionValue, source);
            return;
        }
    }
}
