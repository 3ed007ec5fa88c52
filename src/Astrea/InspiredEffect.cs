/*
 * Activation lowers the configured effect on the owner by this effect's current amount and returns
 * 0 as this effect's remaining amount.
 */
using UnityEngine;
using UnityEngine.Localization;

namespace Astrea
{
    [CreateAssetMenu(fileName = "InspiredEffect", menuName = "Data/Battle/Effects/Moonie/Inspired Effect")]
    public class InspiredEffect : LoseEffectEndOfTurnEffect
    {
        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            effectOwner.GetComponent<UnitEffects>().DecreaseEffect(effect, effectAmount);

            return 0;
        }
    }
}
