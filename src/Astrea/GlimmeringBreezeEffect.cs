/*
 * On activation, decreases the configured effect on the owner by the current amount and returns 0
 * as this effect's own amount.
 */
using UnityEngine;
using UnityEngine.Localization;

namespace Astrea
{
    [CreateAssetMenu(fileName = "GlimmeringBreezeEffect", menuName = "Data/Battle/Effects/Austra/GlimmeringBreeze Effect")]
    public class GlimmeringBreezeEffect : LoseEffectEndOfTurnEffect
    {
        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            effectOwner.GetComponent<UnitEffects>().DecreaseEffect(effect, effectAmount);

            return 0;
        }
    }
}
