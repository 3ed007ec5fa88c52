using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Custom sturct to store a node data in order to be created
    /// </summary>
    [System.Serializable]
    public class NodeData
    {
        /// <summary>
        /// Decides which scene setup SetBattleScene picks for this node.
        /// </summary>
        public NodeEnum NodeEnum;//location - easier to change dynamically than talking to the node inside the card
        /// <summary>
        /// Name looked up in the clearing rewards list.
        /// </summary>
        public string Reward = "";//reward
        public string Event = "";//event if needed
        /// <summary>
        /// Ambush events also set this field.
        /// </summary>
        public string BattlePackage = ""; // empty if it is not a battle
    }
}
