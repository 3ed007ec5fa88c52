/*
 * Joystick cast state that hits every action target at once. It highlights each target's
 * TargetInstance after entry, and on confirm it casts through AllTargetsCastAction.
 */
using UnityEngine;
using Astrea;
using DG.Tweening;
using GalreNia;

namespace Astrea.GameStates{
    [CreateAssetMenu(fileName = "MultipleTargetsCastStateJoystickAction", menuName = "Data/Battle/Actions/MultipleTargetsCastStateJoystickAction")]
    
    public class MultipleTargetsCastStateJoystickAction : NoTargetSelectionCastStateJoystickAction
    {
        protected override void HighlightTargets()
        {
            for(int i = 0; i < actionTargets.Count;i++)   
            {
                // Each entry in actionTargets needs a TargetInstance child.
                actionTargets[i].GetComponentInChildren<TargetInstance>().OnMouseOver();
            }
        }

        protected override void CastAction()
        {
            AllTargetsCastAction();
        }

    }
}
