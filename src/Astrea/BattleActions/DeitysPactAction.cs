/*
 * When the devotion orb is the active star ability, the amount is dropped and the valueless
 * CastTarget path runs, which also moves orbs. Any other orb casts the matching action with the
 * amount and then moves orbs, skipping the VFX and auto-cancel handling of the base method.
 */
using UnityEngine;
using Astrea.GameElements;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "DeitysPactAction", menuName = "Data/Battle/Battle Actions/Orion/DeitysPact Action")]
    public class DeitysPactAction : MultiStarAction
    {
        public override void CastTargetAmount(GameObject target, int amount, GameObject source)
        {
            if (starAbilityReference.Value == devotionOrbStarAbility)
            {
                CastTarget(target, source);
                return;
            }

            GetBattleAction().CastTargetAmount(target, amount, source);
            CheckMoveOrb();
        }
    }
}
