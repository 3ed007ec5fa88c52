/*
 * Austra effect that moves to its latest holder. When it is applied, or when a unit is purified,
 * the animal that the lookup returns as holding it loses the effect, unless that animal is the new
 * owner or the purified unit.
 */
using Astrea.BattleActions;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "HornetDustEffect", menuName = "Data/Battle/Effects/Austra/HornetDust Effect")]
    public class HornetDustEffect : Effect
    {
        [Header("HornetDustEffect")]
        [SerializeField]
        private CurrentCorruptedAnimals currentCorruptedAnimals;

        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            GameObject enemyWithHornetDustEffect = currentCorruptedAnimals.IsCorruptedAnimalWithHornetDust();
            // The GameObject check skips removal both when no holder is found and when the
            // returned holder is the owner itself.
            if (enemyWithHornetDustEffect && enemyWithHornetDustEffect != effectOwner)
            {
                enemyWithHornetDustEffect.GetComponent<UnitEffects>().RemoveEffect(this, true);
            }
        }

        public void CheckIfAnotherEnemyIsHornetDustAndRemoveIt(GameObject unitPurified)
        {
            GameObject enemyWithHornetDustEffect = currentCorruptedAnimals.IsCorruptedAnimalWithHornetDust();
            if (enemyWithHornetDustEffect && enemyWithHornetDustEffect != unitPurified)
            {
                enemyWithHornetDustEffect.GetComponent<UnitEffects>().RemoveEffect(this, true);
            }
        }

        public override void OnRemoveEffectEndOfBattle(int effectAmount, GameObject effectOwner)
        {
            // At the end of a battle the regular removal path runs.
            RemoveEffect(effectAmount, effectOwner);
        }
    }
}
