/*
 * Counts down by one on each activation by removing one stack from the owner. When the passed
 * amount reaches zero, the owner is defeated instantly: 1 becomes 0 and defeats it, while 3
 * returns 2.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace Astrea
{
    [CreateAssetMenu(fileName = "DeclineEffect", menuName = "Data/Battle/Effects/Enemy/Decline Effect")]
    public class DeclineEffect : Effect
    { 
        public override int ActivateEffect(int effectAmount, UnityEngine.GameObject effectOwner)
        {
            effectOwner.GetComponent<CorruptedAnimalEffects>().IsEffectActiveAndDecreaseEffect(this, 1, true, true);
            effectAmount--;
            if (effectAmount == 0)
            {
                effectOwner.GetComponent<CorruptedAnimalCorruptionStats>().InstantlyDefeatEnemy(false);
            }

            return effectAmount;
        }
    }
}
