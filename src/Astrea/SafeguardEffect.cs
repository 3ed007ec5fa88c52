/*
 * Each activation casts the configured action on the owner using the current amount, then loses
 * one stack. The unholyMist flag only changes which turn timing the description names: the end of
 * the owner's turn, or the start of yours.
 */
using Astrea.BattleActions;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "SafeguardEffect", menuName = "Data/Battle/Effects/Safeguard Effect")]
    public class SafeguardEffect : Effect
    {
        [SerializeField] private DefaultEffectAction effectAction;
        [SerializeField] private bool unholyMist;
        
        public override string GetEffectDescription(int amount, GameObject effectOwner)
        {
            var condition = unholyMist ? localizationManager.GetLocalizedAtTheEndOfItsTurn(false) : localizationManager.GetLocalizedAtTheStartOfYourTurn(false);
            // The description names the effect that the configured action applies, not this
            // effect, and uses the current amount.
            var effectString = localizationManager.GetLocalizedEffectOwnerReceiveEffectFormatted(effectAction.Effect, amount);
            return localizationManager.GetLocalizedConditionActivationThenDecreaseFormatFormatted(condition, effectString.RemoveLast(), this, 1);
        }

        /// <summary>
        /// Example: an amount of 4 casts with 4 and returns 3; an amount of 1 casts with 1 and
        /// returns 0. The cast always uses the value from before the decrease.
        /// </summary>
        public override int ActivateEffect(int amount, GameObject effectOwner)
        {
            ApplyArmor(effectOwner, amount);
            amount--;
            return amount;
        }

        private void ApplyArmor(GameObject effectOwner, int amount)
        {
            effectAction.CastTargetAmount(effectOwner, amount);
        }
    }
}
