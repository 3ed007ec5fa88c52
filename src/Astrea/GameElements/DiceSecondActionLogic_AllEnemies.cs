using System.Collections.Generic;
using UnityEngine;

namespace Astrea.GameElements
{
    /// <summary>
    /// Casts the second action on every active enemy, whatever the face was dropped on.
    /// </summary>
    [CreateAssetMenu(fileName = "DiceSecondActionLogic_AllEnemies", menuName = "Data/Battle/Logics/Dice Second Action/All Enemies")]
    public class DiceSecondActionLogic_AllEnemies : DiceSecondActionLogic
    {
        [Header("Units")]
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;

        /// <summary>
        /// The enemies are copied first, so an enemy purged by the cast does not change the list
        /// being cast on.
        /// </summary>
        public override void OnDrop(ActionFace actionFace, GameObject target, GameObject source)
        {
            List<GameObject> enemies = new List<GameObject>(currentCorruptedAnimals.activeCorruptedAnimals);

            if (actionFace.SecondActionValue == EffectsValues.NO_VALUE)
            {
                actionFace.SecondBattleAction.AreaCastTarget(enemies, source);
            }
            else
            {
                actionFace.SecondBattleAction.AreaCastTargetAmount(enemies, actionFace.SecondModifiedActionValue, source);
            }
        }
    }
}
