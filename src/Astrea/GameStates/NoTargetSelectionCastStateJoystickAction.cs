/*
 * Joystick base for cast states with no target selection. On entry it moves the action instance to
 * the dice placement, raises a start event and schedules HighlightTargets for the next frame; for
 * runes it also marks the instance as dropped on the cast space. Each frame, releasing select
 * casts through the subclass's CastAction, and releasing cancel lets the input manager cancel the
 * action. For runes, both buttons first turn off the drag canvas layer and camera.
 */
using UnityEngine;
using GalreNia;
using GalreNia.Events;
using UnityEngine.UI;
using FMODUnity;
using FMOD;
using Astrea.BattleActions;

namespace Astrea.GameStates{
    public abstract class NoTargetSelectionCastStateJoystickAction : NoTargetSelectionCastStateAction
    {
        #region Events
        [SerializeField] VoidEvent OnStartNoTargetSelectionCastStateJoystick;
        #endregion
        
        #region Methods
        /// <summary>
        /// Each subclass chooses which shared cast helper runs.
        /// </summary>
        protected abstract void CastAction();

        /// <summary>
        /// Empty by default; subclasses override it to mark their targets.
        /// </summary>
        protected virtual void HighlightTargets()
        {
        }

        public override void OnStartState()
        {
            base.OnStartState();
            inputManager.MoveActionInstanceToDicePlacementCastAction(null);

            OnStartNoTargetSelectionCastStateJoystick.Raise();
            
            // Highlighting is deferred by one frame through the coroutine handler instead of
            // running immediately.
            CoroutineHandler.Instance.InvokeAfterFrame( ()=> HighlightTargets());
            if(actionInstance is RuneInstance)
            {
                actionInstance.ActionDroppedOnBattleActionCastSpace();
            }
            
        }

        public override void Execute(float d)
        {
            // Select and cancel are checked separately, so both branches can run in the same frame
            // if both buttons are released.
            if(inputManager.GetSelectButtonUp())
            {
                if(actionInstance is RuneInstance)
                {
                    ((RuneInstance)actionInstance).ToggleOnDragCanvasLayerAndCamera(false);
                }
                CastAction();
            }

            if(inputManager.GetCancelButtonUp())
            {
                    if(actionInstance is RuneInstance)
                    {
                        ((RuneInstance)actionInstance).ToggleOnDragCanvasLayerAndCamera(false);
                    }
            }
            
           

            inputManager.GetCancelButtonUpCancelBattleAction(actionInstance);

        }
        #endregion
    }
}
