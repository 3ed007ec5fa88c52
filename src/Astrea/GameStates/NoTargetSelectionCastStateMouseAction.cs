/*
 * Mouse base for cast states with no target selection. Each frame it asks for raycast results and,
 * in the callback, casts through the subclass's CastAction if the action instance is in cast
 * range; otherwise it runs noValidRaycastMouseInputAction.
 */
using UnityEngine;
using Astrea;
using UnityEngine.EventSystems;
using GalreNia;

namespace Astrea.GameStates{
    public abstract class NoTargetSelectionCastStateMouseAction : NoTargetSelectionCastStateAction
    {
        protected abstract void CastAction();
        public override void Execute(float d)
        {
            
                inputManager.MouseInputRaycastResults((results) =>
                    {
                        // The raycast results are not inspected; only the cast-range check
                        // decides.
                        if(inputManager.IsActionInstanceOnCastRange())
                        {
                            CastAction();
                            return;
                        }
                        noValidRaycastMouseInputAction();
                            
                        return;
                    },
                beforeRaycastCheck);
        }
    }
}
