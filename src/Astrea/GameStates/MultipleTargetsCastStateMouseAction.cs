/*
 * Mouse cast state for area actions: when the base input check finds the instance in cast range,
 * it casts on all action targets through AllTargetsCastAction.
 */
using UnityEngine;
using Astrea;
using UnityEngine.EventSystems;
using GalreNia;

namespace Astrea.GameStates{
    [CreateAssetMenu(fileName = "MultipleTargetsCastStateMouseAction", menuName = "Data/Battle/Actions/MultipleTargetsCastStateMouseAction")]

    public class MultipleTargetsCastStateMouseAction : NoTargetSelectionCastStateMouseAction
    {
        protected override void CastAction()
        {
            AllTargetsCastAction();
        }

    }
}
