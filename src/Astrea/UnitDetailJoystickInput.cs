using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Extra readable items of a unit (spawned from the unit's prefab reference), reached with the
    /// gamepad after the unit's effects.
    /// </summary>
    public class UnitDetailJoystickInput : MonoBehaviour
    {
        [Header("Zoomable Instances")]
        [SerializeField] protected List<ZoomableInstance> zoomableInstances = new List<ZoomableInstance>();

        /// <summary>
        /// Only the items active in the scene are offered.
        /// </summary>
        public List<ZoomableInstance> GetZoomableInstances()
        {
            return zoomableInstances.FindAll(zoomableInstance => zoomableInstance && zoomableInstance.gameObject.activeInHierarchy);
        }
    }
}
