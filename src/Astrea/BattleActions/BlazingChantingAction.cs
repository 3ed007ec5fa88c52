/*
 * Extends chanting with a fixed draw and an affliction. An amount-based cast draws a set count,
 * runs the normal chanting cast, then applies the affliction action to the same target.
 */
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "BlazingChantingAction", menuName = "Data/Battle/Battle Actions/Sothis/BlazingChanting Action")]
    public class BlazingChantingAction : ChantingAction
    {
        [Header("Blazing Chanting Action")]
        [SerializeField]
        private AfflictionDefaultEffectAction afflictionSameTargetAction;
        [SerializeField]
        private DrawAction drawAction;
        /// <summary>
        /// The draw uses this fixed count rather than the cast amount, which goes to the affliction
        /// instead.
        /// </summary>
        [SerializeField]
        private int drawDiceAmount = 1;

        public AfflictionDefaultEffectAction AfflictionSameTargetAction
        {
            get => afflictionSameTargetAction;
        }

        public DrawAction DrawAction
        {
            get => drawAction;
        }

        public int DrawDiceAmount
        {
            get => drawDiceAmount;
        }

        public override void CastTargetAmount(GameObject target, int amount, GameObject source)
        {
            drawAction.CastAmount(drawDiceAmount, source);
            CastTarget(target, source);
            afflictionSameTargetAction.CastTargetAmount(target, amount, source);
        }
    }
}
