/*
 * Counts down by one on each activation and removes itself at zero, e.g. 2 becomes 1, then 1
 * becomes 0 and is removed.
 */
using UnityEngine;
namespace Astrea {
    [CreateAssetMenu(fileName = "CalmEffect", menuName = "Data/Battle/Effects/Calm Effect")]
    public class CalmEffect : Effect
    {
        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            int effectAmountToSet = effectAmount - 1;
            if (effectAmountToSet == 0)
            {
                RemoveEffect(effectAmountToSet, effectOwner);
            }
            return effectAmountToSet;
        }
    }
}
