/*
 * After the normal chanting cast, grants the player extra chanting equal to the target's
 * affliction amount times the cast amount. For example, affliction 2 and amount 3 give 6.
 */
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "WickedChantingAction", menuName = "Data/Battle/Battle Actions/Sothis/WickedChanting Action")]
    public class WickedChantingAction : ChantingAction
    {
        public override void CastTargetAmount(GameObject target, int amount, GameObject source)
        {
            CastTarget(target, source);

            int afflictionAmount = target.GetComponent<UnitEffects>().IsAfflictionActiveGetAmount();

            if (afflictionAmount > 0)
            {
                AddChantingToPlayer(source, afflictionAmount * amount);
            }
        }
    }
}
