/*
 * Exposes the serialized ZoomableInstance array of a reward holder so callers can reach its items.
 */
using UnityEngine;

namespace Astrea
{
    public class RewardHolder : MonoBehaviour
    {
        [Header("References")]
        [SerializeField] ZoomableInstance[] zoomableInstances;

        public ZoomableInstance[] GetAllZoomableInstances()
        {
            return zoomableInstances;
        }
    }
}
