/*
 * A string list variable asset. Writes through SetValue are accepted only while externalSet is
 * true, and otherwise are logged and dropped.
 */
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;

namespace GalreNia.Variables
{
    [CreateAssetMenu(menuName = "Variables References/String List Reference")]
    public class StringListReference : ScriptableObject
    {
        [SerializeField] [Header("Variable")] private bool externalSet;

        /// <summary>
        /// Hidden in the inspector whenever externalSet is true, so only one of the two ways of
        /// setting it is shown at a time.
        /// </summary>
        [SerializeField] [HideIf("externalSet")]
        private List<string> value;
        public List<string> Value => value;

        public void SetExternalSet(bool value)
        {
            externalSet = value;
        }

        public void SetValue(List<string> value)
        {
            if (externalSet)
            {
                Debug.LogFormat("Setting StringListReference Value to {0}", value);
                // Stores the caller's list instance rather than a copy, so later edits to that
                // list show through Value.
                this.value = value;
            }
            else
                Debug.Log($"Cannot set {name} from external source, because bool externalSet is false");
        }
    }
}
