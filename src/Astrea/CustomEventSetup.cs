using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Base of the scene setups of map events. The event node's setup delegates to the event
    /// picked for the node, which builds its own scene.
    /// </summary>
    public abstract class CustomEventSetup : BattleSceneSetup
    {
        [Header("Debug")]
        [SerializeField] private bool muteForDebug;

        /// <summary>
        /// Left out of the debug event list.
        /// </summary>
        public bool MuteForDebug => muteForDebug;
    }
}
