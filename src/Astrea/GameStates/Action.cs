/*
 * Abstract base for battle actions: subclasses put their per-call logic in Execute, while the
 * default start and end hooks clear InputManager's zoomable and target vertical lists. Target and
 * highlight lists are set from outside and kept only at runtime, and casting calls are forwarded
 * to BattleHandler.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea.GameStates
{
    /// <summary>
    /// Base abstract class to execute actions during the battle, also works as data holder
    /// </summary>
    public abstract class Action : ScriptableObject
    {
        public abstract void Execute(float d);
        /// <summary>
        /// Read from BattleHandler on each access, so it reflects whichever action instance is
        /// current at that moment.
        /// </summary>
        protected ActionInstance actionInstance => BattleHandler.Instance.CurrentActionInstance;
        protected InputManager inputManager => InputManager.Instance;

        [NonSerialized]
        protected List<GameObject> actionTargets = new List<GameObject>();
        [NonSerialized]
        protected List<GameObject> actionHighlightTargets = new List<GameObject>();
        
        public virtual void OnStartState() { ClearZoomableAndTargetVerticalLists(); }

        private void ClearZoomableAndTargetVerticalLists()
        {
            inputManager.ClearZoomableInstanceVerticalList();
            inputManager.ClearTargetInstanceVerticalList();
        }

        public virtual void OnEndState() { ClearZoomableAndTargetVerticalLists(); }

        /// <summary>
        /// Keeps the caller's list object itself, so later changes the caller makes to that list
        /// are seen here.
        /// </summary>
        public void SetActionTargets(List<GameObject> actionTargets) { this.actionTargets = actionTargets; }

        public void SetActionHighlightTargets(List<GameObject> actionHighlightTargets)
        {
            this.actionHighlightTargets = actionHighlightTargets;
        }

        public virtual void ActionCasted() { BattleHandler.Instance.ActionCasted(); }
        public void BeforeActionCasted() { BattleHandler.Instance.BeforeActionCasted(); }
    }
}
