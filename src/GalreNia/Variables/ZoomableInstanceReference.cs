/*
 * Holds one ZoomableInstance in an asset. SetValue writes only while externalSet is true, which
 * SetExternalSet can toggle.
 */
using Astrea;
using NaughtyAttributes;
using UnityEngine;

namespace GalreNia.Variables
{
    [CreateAssetMenu(menuName = "Variables References/ZoomableInstance Reference")]
    public class ZoomableInstanceReference : ScriptableObject
    {
        [SerializeField] [Header("Variable")] private bool externalSet;

        /// <summary>
        /// Hidden in the inspector while externalSet is true.
        /// </summary>
        [SerializeField] [HideIf("externalSet")]
        private ZoomableInstance value;

        public ZoomableInstance Value => value;

        [SerializeField] [Header("Debug")] private bool verbose;

        public void SetExternalSet(bool value)
        {
            externalSet = value;
        }

        public void SetValue(ZoomableInstance value)
        {
            // Unlike the other references here, a refused write is dropped without any log.
            if (externalSet)
            {
                this.value = value;
            }
        }
    }
}
