/*
 * Joystick version of target choosing. On entry it fills target lists for every configured
 * TargetEnum, moves the cursor to the first target and raises a start event. Each frame it
 * forwards directional input, casts on the current target when select is released, and lets cancel
 * abort the action.
 */
using UnityEngine;
using GalreNia;
using GalreNia.Events;
using UnityEngine.UI;
using FMODUnity;

namespace Astrea.GameStates{
    [CreateAssetMenu(fileName = "ChooseTargetStateJoystickAction", menuName = "Data/Battle/Actions/ChooseTargetStateJoystickAction")]
    
    public class ChooseTargetStateJoystickAction : ChooseTargetStateAction
    {

        #region Exposed Feidls
        [SerializeField] VoidEvent OnStartAnyChooseTargetStateJoystick;
        #endregion

        #region Methods
        public override void OnStartState()
        {
            base.OnStartState();

            // Every list is populated before any AfterPopulate call runs, so the second pass can
            // rely on all TargetEnum lists being filled.
            for(int i=0;i<targetUnits.Count;i++)
            {
                targetUnits[i].PopulateTargetInstanceLists();
            }

            for(int i=0;i<targetUnits.Count;i++)
            {
                targetUnits[i].AfterPopulateTargetInstanceLists();
            }

            // Depends on the lists filled by both loops above, so it has to come after them.
            inputManager.GoToFirstTargetInstance();
            OnStartAnyChooseTargetStateJoystick.Raise();
        }

        public override void Execute(float d)
        {
            inputManager.TargetInstanceInput();
            if(inputManager.GetSelectButtonUp())
            {
                // Stops the action instance's movement tween before the current target is read and
                // handled.
                inputManager.KillActionInstanceMovementTween();
                TargetInstance targethit = inputManager.CurrentTargetInstance;
                TargetSelected(targethit);
                
            }
            inputManager.GetCancelButtonUpCancelBattleAction(actionInstance);
                
        }
        #endregion
        
    }
}
