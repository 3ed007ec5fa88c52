/*
 * Random lightning whose target pool is every currently active unit. Each entry point passes
 * Duplicate() of GetCurrentActiveUnits() into an inherited RandomLightningAction helper and leaves
 * its other arguments unchanged.
 */
using Astrea.GameElements;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "RandomAllTargetsLightningAction", menuName = "Data/Battle/Battle Actions/Purification Actions/RandomAllTargetsLightning Action")]
    public class RandomAllTargetsLightningAction : RandomLightningAction
    {
        [Header("Units")]
        [SerializeField] private CurrentActiveUnits currentActiveUnits;

        public override void CastAmount(int actionAmount, GameObject source)
        {
            CastVariableTimes(actionAmount, currentActiveUnits.GetCurrentActiveUnits().Duplicate(), source);
        }

        /// <summary>
        /// The start delay and the three callbacks pass through untouched; only the unit list is
        /// added.
        /// </summary>
        public void CastAmountWithActionAndDelayToStart(int actionAmount, GameObject source, float delayToStartCorruptedLightningAction, System.Action afterLightningAction = null, System.Action rightAfterLastLightningAction = null, System.Action beforeDelayAction = null)
        {
            CastVariableTimesWithDelayToStart(actionAmount, currentActiveUnits.GetCurrentActiveUnits().Duplicate(), source, delayToStartCorruptedLightningAction, afterLightningAction, rightAfterLastLightningAction, beforeDelayAction);
        }

        /// <summary>
        /// Resolves to the inherited overload that takes the unit list, because this class's own
        /// overload has one parameter fewer and cannot match five arguments.
        /// </summary>
        public void CastVariableAndTimesAmount(int timesAmount, int purifyCorruptAmount, GameObject source, System.Action afterLightningAction = null)
        {
            CastVariableAndTimesAmount(timesAmount, purifyCorruptAmount, currentActiveUnits.GetCurrentActiveUnits().Duplicate(), source, afterLightningAction);
        }

        /// <summary>
        /// Same forwarding pattern, with purifyCorruptAmount passed after actionAmount.
        /// </summary>
        public void CastVariableAndTimesAmountWithActionAndDelayToStart(int actionAmount, int purifyCorruptAmount, GameObject source, float delayToStartCorruptedLightningAction, System.Action afterLightningAction = null, System.Action rightAfterLastLightningAction = null, System.Action beforeDelayAction = null)
        {
            CastVariableAndTimesAmountWithActionAndDelayToStart(actionAmount, purifyCorruptAmount, currentActiveUnits.GetCurrentActiveUnits().Duplicate(), source, delayToStartCorruptedLightningAction, afterLightningAction, rightAfterLastLightningAction, beforeDelayAction);
        }
    }
}
