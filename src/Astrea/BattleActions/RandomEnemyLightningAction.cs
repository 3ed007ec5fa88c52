/*
 * Random lightning whose target pool is the active corrupted animals, passed as Duplicate() of the
 * inherited activeCorruptedAnimals into RandomLightningAction helpers.
 */
using Astrea.GameElements;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "RandomEnemyLightningAction", menuName = "Data/Battle/Battle Actions/Purification Actions/RandomEnemyLightning Action")]
    public class RandomEnemyLightningAction : RandomLightningAction
    {
        public override void CastAmount(int actionAmount, GameObject source)
        {
            CastVariableTimes(actionAmount, currentCorruptedAnimals.activeCorruptedAnimals.Duplicate(), source);
        }

        /// <summary>
        /// Passes no callback for right after the last lightning; beforeDelayAction, given
        /// positionally after the named arguments, fills the next parameter in order.
        /// </summary>
        public void CastSothisSandstorm(int timesAmount, int purifyAmount, GameObject source, float delayToStartCorruptedLightningAction, System.Action beforeDelayAction, System.Action afterLightningAction)
        {
            CastVariableAndTimesAmountWithActionAndDelayToStart(timesAmount, purifyAmount, currentCorruptedAnimals.activeCorruptedAnimals.Duplicate(), source, delayToStartCorruptedLightningAction, afterLightningAction: afterLightningAction, rightAfterLastLightningAction: null, beforeDelayAction);
        }

        /// <summary>
        /// Forwards only the counts, the pool and the source; no callbacks are passed.
        /// </summary>
        public void CastVariableAndTimesAmount(int timesAmount, int purifyAmount, GameObject source)
        {
            CastVariableAndTimesAmount(timesAmount, purifyAmount, currentCorruptedAnimals.activeCorruptedAnimals.Duplicate(), source);
        }
    }
}
