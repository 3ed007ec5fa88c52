/*
 * Raises the owner's maximum corruption once, when the effect is applied. The new value is the
 * current maximum plus the effect amount; for example, 20 + 3 gives 23. That value is passed as
 * both of the first two arguments of ModifyMaxCorruption.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace Astrea
{
    [CreateAssetMenu(fileName = "CorruptedWeldingEffect", menuName = "Data/Battle/Effects/Enemy/CorruptedWelding Effect")]
    public class CorruptedWeldingEffect : Effect  
    {
        public override void Initialize(int effectAmount, UnityEngine.GameObject effectOwner, UnityEngine.GameObject source)
        {
            CorruptedAnimalCorruptionStats corruptedAnimalCorruptionStats = effectOwner.GetComponent<CorruptedAnimalCorruptionStats>();
            int amount = (int)corruptedAnimalCorruptionStats.MaxCorruption + effectAmount;
            corruptedAnimalCorruptionStats.ModifyMaxCorruption(amount, amount, 0.5f, false);
        }
    }
}
