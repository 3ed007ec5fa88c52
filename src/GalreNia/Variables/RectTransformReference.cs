/*
 * Asset slot that holds one RectTransform shared between objects, filled directly, copied from
 * another reference, or cleared to null.
 */
using NaughtyAttributes;
using UnityEngine;

namespace GalreNia.Variables
{
    [CreateAssetMenu(menuName = "Variables References/RectTransform Reference")]
    public class RectTransformReference : ScriptableObject
    {
        public RectTransform value;

        public void Set(RectTransform v)
        {
            value = v;
        }

        /// <summary>
        /// Copies the other asset's current value once, so later changes there do not follow; a
        /// null argument throws.
        /// </summary>
        public void Set(RectTransformReference v)
        {
            value = v.value;
        }

        public void Clear()
        {
            value = null;
        }
    }
}
