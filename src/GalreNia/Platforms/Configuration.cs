/*
 * Abstract asset whose subclasses each implement an Activate and Deactivate pair.
 */
using NaughtyAttributes;
using UnityEngine;

namespace GalreNia.Platforms
{
    public abstract class Configuration : ScriptableObject
    {
        [Button]
        public abstract void Activate();
        
        [Button]
        public abstract void Deactivate();
    }
}
