/*
 * Asset slot holding one Transform that objects share, set directly, copied from another
 * reference's current value, or cleared.
 */
using UnityEngine;

namespace GalreNia.Variables
{
    [CreateAssetMenu(menuName = "Variables References/Transform Reference")]
    public class TransformReference : ScriptableObject
    {
        public Transform value;

        public void Set(Transform v)
        {
            value = v;
        }

        /// <summary>
        /// Takes a snapshot of v.value; a null v throws.
        /// </summary>
        public void Set(TransformReference v)
        {
            value = v.value;
        }

        public void Clear()
        {
            value = null;
        }
    }
}
