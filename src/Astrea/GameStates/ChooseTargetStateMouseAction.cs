/*
 * Mouse version of target choosing. Each frame it gives the input manager a hit handler that
 * accepts an object only if it carries a TargetInstance whose TargetEnum is in targetUnits, and
 * passes that target to TargetSelected. Any other hit runs noValidRaycastMouseInputAction.
 */
using UnityEngine;
using Astrea;
using UnityEngine.EventSystems;
using GalreNia;

namespace Astrea.GameStates{
    [CreateAssetMenu(fileName = "ChooseTargetStateMouseAction", menuName = "Data/Battle/Actions/ChooseTargetStateMouseAction")]
    public class ChooseTargetStateMouseAction : ChooseTargetStateAction
    {

        public override void Execute(float d)
        {
            // noValidRaycastMouseInputAction is passed here and also called inside the handler, so
            // rejected hits and the separate no-hit path end the same way.
            inputManager.MouseInput((gameObject) =>
                    {
                        TargetInstance target = gameObject.GetComponent<TargetInstance>();
                        if(target != null)
                        {
                            if(!targetUnits.Contains(target.TargetEnum))
                            {
                                noValidRaycastMouseInputAction();
                                return;
                            }

                            TargetSelected(target);
                        }

                        else
                        {
                            noValidRaycastMouseInputAction();
                            return;
                        }
                    },
                noValidRaycastMouseInputAction,
                beforeRaycastCheck);
                
        }
    }
}
