/*
 * Mouse cast state for random-target actions. It builds on the no-target mouse state but replaces
 * the cast with RandomTargetCastAction, unless randomTargetXTimes selects NoTargetCastAction.
 */
using UnityEngine;
using Astrea;
using UnityEngine.EventSystems;
using GalreNia;

namespace Astrea.GameStates{
    [CreateAssetMenu(fileName = "RandomTargetCastStateMouseAction", menuName = "Data/Battle/Actions/RandomTargetCastStateMouseAction")]

    public class RandomTargetCastStateMouseAction : NoTargetCastStateMouseAction
    {
        /// <summary>
        /// Same switch as the joystick variant: when true, the cast skips target resolution.
        /// </summary>
        [SerializeField] bool randomTargetXTimes;

        protected override void CastAction()
        {
            if(randomTargetXTimes)
            {
                NoTargetCastAction();
                return;
            }
            RandomTargetCastAction();
        }
    }
}
