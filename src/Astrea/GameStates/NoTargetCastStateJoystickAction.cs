/*
 * Joystick cast state for actions without any target. Confirming casts through NoTargetCastAction,
 * and target highlighting keeps the base's empty default.
 */
using UnityEngine;
using Astrea;
using DG.Tweening;
using GalreNia;
using FMODUnity;
using FMOD;

namespace Astrea.GameStates{
    [CreateAssetMenu(fileName = "NoTargetCastStateJoystickAction", menuName = "Data/Battle/Actions/NoTargetCastStateJoystickAction")]
    
    public class NoTargetCastStateJoystickAction : NoTargetSelectionCastStateJoystickAction
    {
        protected override void CastAction()
        {
            NoTargetCastAction();
        }
    }
}
