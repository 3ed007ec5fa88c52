/*
 * Base map node asset whose GetNodeData returns null unless a subclass overrides it.
 */
using UnityEngine;

namespace Astrea
{
    public class Location : ScriptableObject
    {
        public virtual NodeData GetNodeData()
        {
            return null;
        }
    }
}
