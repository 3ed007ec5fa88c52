/*
 * Hooks and flags for a group of omens live on this ScriptableObject asset. Astrium activation
 * goes to a list of delegates; the other omens use single delegates. Some of those are fired by
 * plain Activate methods, others by query methods that report whether the hook is assigned and
 * fire it as a side effect. The two bool flags have no logic here and are read and written
 * directly. ResetSO empties the list, lowers the flags and clears every hook.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "OrionOmensHandler", menuName = "Data/Battle/Omens System/Handlers/OrionOmensHandler", order = 0)]
    public class OrionOmensHandler : OmensHandler
    {
        /// <summary>
        /// This list lets several omens react to one Astrium activation;
        /// ActivateAstriumActivatedOmens calls them in order.
        /// </summary>
        [NonSerialized] public List<Action> AstriumActivatedOmenActions = new List<Action>();
        [NonSerialized] public bool CrystallizedMemoryOmenActive;
        [NonSerialized] public bool PlatinumStarOmenActive;
        [NonSerialized] public Action ShootingStarOmenAction;
        [NonSerialized] public Action ShootingStarOmenFeedbackAction;
        [NonSerialized] public Action MirrorOfThoughtOmenAction;
        [NonSerialized] public Action OnDeactivatingKarmicOrbMirrorOfThoughtOmenAction;
        [NonSerialized] public Action HeartFragmentMovingAction;
        [NonSerialized] public Action HeartFragmentStartOfBattleAction;
        
        public void ActivateAstriumActivatedOmens()
        {
            for (var i = 0; i < AstriumActivatedOmenActions.Count; i++)
            {
                AstriumActivatedOmenActions[i].Invoke();
            }
        }

        public void OnActivateShootingStarOmen()
        {
            ShootingStarOmenAction?.Invoke();
        }
        
        /// <summary>
        /// Presence is judged by ShootingStarOmenAction, but the call fires
        /// ShootingStarOmenFeedbackAction, so both must be assigned whenever feedback is requested.
        /// The main shooting star hook never runs here; OnActivateShootingStarOmen fires it.
        /// </summary>
        public bool IsShootingStarOmenActive(bool activateFeedback)
        {
            var result = ShootingStarOmenAction != null;
            if (result && activateFeedback)
            {
                ShootingStarOmenFeedbackAction.Invoke();
            }

            return result;
        }

        public void OnActivateMirrorOfThoughtOmen()
        {
            MirrorOfThoughtOmenAction?.Invoke();
        }

        public void OnDeactivatingKarmicOrbActivateMirrorOfThoughtOmen()
        {
            OnDeactivatingKarmicOrbMirrorOfThoughtOmenAction?.Invoke();
        }
        
        public void ActivateHeartFragmentMovingOmen()
        {
            HeartFragmentMovingAction?.Invoke();
        }
        
        /// <summary>
        /// A true result means the start-of-battle hook has just run; the moving hook is separate
        /// and fires through ActivateHeartFragmentMovingOmen.
        /// </summary>
        public bool IsHeartFragmentActiveAndActivateStartOfBattle()
        {
            var result = HeartFragmentStartOfBattleAction != null;
            if (result)
            {
                HeartFragmentStartOfBattleAction.Invoke();
            }

            return result;
        }
        
        /// <summary>
        /// Flags drop to false and hooks to null, and the list is cleared in place so later
        /// registrations reuse the same instance.
        /// </summary>
        public override void ResetSO()
        {
            AstriumActivatedOmenActions.Clear();
            CrystallizedMemoryOmenActive = false;
            PlatinumStarOmenActive = false;
            
            ShootingStarOmenAction = null;
            ShootingStarOmenFeedbackAction = null;
            MirrorOfThoughtOmenAction = null;
            OnDeactivatingKarmicOrbMirrorOfThoughtOmenAction = null;
            
            HeartFragmentMovingAction = null;
            HeartFragmentStartOfBattleAction = null;
        }
    }
}
