/*
 * Exposes a serialized ZoomableInstance tooltip through a read-only property.
 */
using FMODUnity;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
        public class TextTooltipComponent : MonoBehaviour
        {
                [Header("Components")]
                [SerializeField] private ZoomableInstance tooltip = default;
                public ZoomableInstance Tooltip { get => tooltip; }
        }
}
