/*
 * Extends chanting so an amount-based cast also draws: the incoming amount goes to the draw
 * action, and the target then gets the normal chanting cast.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "AuspiciousChantingAction", menuName = "Data/Battle/Battle Actions/Sothis/AuspiciousChanting Action")]
    public class AuspiciousChantingAction : ChantingAction
    {
        [Header("Draw Action")]
        [SerializeField]
        private DrawAction drawAction;

        public DrawAction DrawAction
        {
            get => drawAction;
        }

        public override void CastTargetAmount(GameObject target, int amount, GameObject source)
        {
            // The draw runs before the purify and chanting gain done by CastTarget.
            drawAction.CastAmount(amount, source);
            CastTarget(target, source);
        }
    }
}
