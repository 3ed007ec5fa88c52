using System.Collections.Generic;
using Astrea.BattleActions;
using UnityEngine;

namespace Astrea.GameElements
{
    /// <summary>
    /// How an enemy uses a battle action: subclasses pick the target and cast.
    /// </summary>
    public class EnemyActionLogic : ScriptableObject
    {
        [Header("Debug")]
        [SerializeField] private bool verbose;

        /// <summary>
        /// Subclasses call this first, then cast.
        /// </summary>
        public virtual void ActivateAction(BattleAction battleAction, int actionAmount, GameObject source = null)
        {
            DebugExtensions.DebugLogIfVerbose("ENEMY ACTION LOGIC: " + name + " activates " + (battleAction != null ? battleAction.name : "null") + " with amount " + actionAmount, verbose);
        }

        /// <summary>
        /// Targets known before the action is activated, for effects that mark them first. The base
        /// picks its targets only when it casts, so it knows none: the list is empty.
        /// </summary>
        public virtual List<GameObject> GetActionTargets()
        {
            return new List<GameObject>();
        }
    }
}
