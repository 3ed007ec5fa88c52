/*
 * Boost variant whose removal turns the owner's boosted dice activation off; base.RemoveEffect is
 * not called.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "BossLinkBoostEffect", menuName = "Data/Battle/Effects/BossLinkBoost Effect")]
    public class BossLinkBoostEffect : BoostEffect
    {
        public override void RemoveEffect(int effectAmount, GameObject effectOwner)
        {
            effectOwner.GetComponent<UnitsDiceActivation>().Boosted(false);
        }
    }
}
