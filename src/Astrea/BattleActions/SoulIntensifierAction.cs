/*
 * Passes two casts to an inherited helper, along with the amount and source. The first cast is a
 * plain cast with no amount. The second uses the configured secondActionValue rather than the
 * incoming amount.
 */
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "SoulIntensifierAction", menuName = "Data/Battle/Battle Actions/Sothis/SoulIntensifier Action")]
    public class SoulIntensifierAction : MultipleSoulHeatTierAction
    {
        public override void CastTargetAmount(GameObject target, int amount, GameObject source)
        {
            CastMultipleSoulHeatTierFirstActionSoulHeatVariableAction(() => battleAction.CastTarget(target, source), () =>
            secondBattleAction.CastTargetAmount(target, secondActionValue, source), null, amount, source);
        }
    }
}
