/*
 * Mouse cast state for actions without any target: when the action instance is in cast range on
 * input, it casts through NoTargetCastAction.
 */
using UnityEngine;
using Astrea;
using UnityEngine.EventSystems;
using GalreNia;

namespace Astrea.GameStates{
    [CreateAssetMenu(fileName = "NoTargetCastStateMouseAction", menuName = "Data/Battle/Actions/NoTargetCastStateMouseAction")]

    public class NoTargetCastStateMouseAction : NoTargetSelectionCastStateMouseAction
    {
        protected override void CastAction()
        {
            NoTargetCastAction();
        }
    }
}
