/*
 * A Vector3 variable asset. SetValue only stores, and logs, while externalSet is true;
 * SetExternalSet can switch that gate at runtime.
 */
using NaughtyAttributes;
using UnityEngine;

namespace GalreNia.Variables
{
    [CreateAssetMenu(menuName = "Variables References/Vector3 Reference")]
    public class Vector3Reference : ScriptableObject
    {
        [SerializeField] [Header("Variable")] private bool externalSet;

        /// <summary>
        /// Hidden in the inspector while externalSet is true, so the value is then expected to come
        /// from SetValue.
        /// </summary>
        [SerializeField] [HideIf("externalSet")]
        private Vector3 value;

        public Vector3 Value => value;

        public void SetExternalSet(bool value)
        {
            externalSet = value;
        }

        public void SetValue(Vector3 value)
        {
            if (externalSet)
            {
                Debug.LogFormat("Setting Vector3 Value to {0}", value);
                this.value = value;
            }
            else
                Debug.Log($"Cannot set {name} from external source, because bool externalSet is false");
        }
    }
}
