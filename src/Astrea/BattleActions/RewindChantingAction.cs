/*
 * A chanting action whose only addition is setting the player's sands-of-time extra chance to 100
 * before the action is cast.
 */
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "RewindChantingAction", menuName = "Data/Battle/Battle Actions/Sothis/RewindChanting Action")]
    public class RewindChantingAction : ChantingAction
    {
        public override void BeforeActionCasted()
        {
            ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<PlayerEffects>().SetSandsOfTimeExtraChance(100);
        }
    }
}
