/*
 * Aura that shows an amount of 1 in place of no value in its description and, when removed, calls
 * UpdateDrawDicesAmount(0) on the player's dice holder.
 */
using UnityEngine;

namespace Astrea {
    [CreateAssetMenu(fileName = "ParalyzingAuraEffect", menuName = "Data/Battle/Effects/Enemy/ParalyzingAura Effect")]
    public class ParalyzingAuraEffect : AuraEffects
    {
        [Header("Player Dice Holder")]
        [SerializeField] private PlayerDiceHolder playerDiceHolder;

        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            if(amount == EffectsValues.NO_VALUE)
            {
                amount = 1;
            }
            return base.GetEffectDescription(amount, effectOwner);
        }

        /// <summary>
        /// Removal ignores both the amount and the owner.
        /// </summary>
        public override void RemoveEffect(int effectAmount, GameObject effectOwner)
        {
            playerDiceHolder.UpdateDrawDicesAmount(0);
        }
    }
}
