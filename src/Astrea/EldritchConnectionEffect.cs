/*
 * Passes purification on to the corruption source, if there is one. The source is purified by half
 * the amount, rounded up, so 5 gives 3. The INFINITY_PURIFY value is passed through whole with its
 * own modifier. The original amount is returned in every case.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace Astrea
{
    [CreateAssetMenu(fileName = "EldritchConnectionEffect", menuName = "Data/Battle/Effects/Enemy/EldritchConnection Effect")]
    public class EldritchConnectionEffect : Effect
    {
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;
        public int DealPurificationToBoss(int amount)
        {
            GameObject bossGameObject = currentCorruptedAnimals.GetCorruptionSource();
            if (bossGameObject != null)
            {
                int amountHealed = amount == EffectsValues.INFINITY_PURIFY ? amount : Mathf.CeilToInt(amount / 2.0f);
                bossGameObject.GetComponent<CorruptionStats>().Purify(amountHealed, null, amount == EffectsValues.INFINITY_PURIFY ? CorruptionPurifyModifierEnum.ELDRITCHCONNECTIONINFINITY : CorruptionPurifyModifierEnum.NONE, true);
            }

            return amount;
        }
    }
}
