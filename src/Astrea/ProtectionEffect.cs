/*
 * Spends one stack each time it activates and removes itself when no stacks are left.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ProtectionEffect", menuName = "Data/Battle/Effects/Protection Effect")]
    public class ProtectionEffect : Effect
    {
        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            // Example: an amount of 1 gives 0, which removes the effect and returns 0; an amount
            // of 3 returns 2.
            var newEffectAmount = effectAmount - 1;
            if (newEffectAmount == 0)
            {
                RemoveEffect(newEffectAmount, effectOwner);
            }
            return newEffectAmount;
        }
    }
}
