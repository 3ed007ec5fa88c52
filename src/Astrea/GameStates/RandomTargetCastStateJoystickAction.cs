/*
 * Joystick cast state for random-target actions. After entry, question marks appear over the
 * highlight targets. On confirm it casts either with no target or on the first action target,
 * depending on randomTargetXTimes.
 */
using UnityEngine;
using Astrea;
using DG.Tweening;
using GalreNia;

namespace Astrea.GameStates{
    [CreateAssetMenu(fileName = "RandomTargetCastStateJoystickAction", menuName = "Data/Battle/Actions/RandomTargetCastStateJoystickAction")]
    
    public class RandomTargetCastStateJoystickAction : NoTargetSelectionCastStateJoystickAction
    {
        /// <summary>
        /// When set, CastAction skips target resolution here and uses NoTargetCastAction; otherwise
        /// RandomTargetCastAction casts on the first action target.
        /// </summary>
        [SerializeField] bool randomTargetXTimes;
        protected override void HighlightTargets()
        {
            for(int i = 0; i < actionHighlightTargets.Count;i++)   
            {
                actionHighlightTargets[i].GetComponentInChildren<DicePlacement>().ToggleQuestionMark(true);
            }
        }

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
