/*
 * A battle-action tag whose description is the configured dodge effect's own description,
 * requested with EffectsValues.NO_VALUE instead of an amount.
 */
using UnityEngine;
namespace Astrea
{
    [CreateAssetMenu(fileName = "DodgeCustomTag", menuName = "Data/Battle/Battle Actions/Tags/DodgeCustomTag", order = 0)]
    public class DodgeCustomTag : Tag
    {
        [SerializeField]
        private DodgeEffect dodgeEffect;

        public override string GetTagDescription()
        {
            return dodgeEffect.GetEffectDescription(EffectsValues.NO_VALUE);
        }
    }
}
