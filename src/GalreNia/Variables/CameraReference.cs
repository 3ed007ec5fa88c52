/*
 * Asset holding a Camera in a public field. The field can be assigned directly, copied from
 * another reference's current value, or cleared to null.
 */
using UnityEngine;

namespace GalreNia.Variables
{
    [CreateAssetMenu(menuName = "Variables References/Camera Reference")]
    public class CameraReference : ScriptableObject
    {
        public Camera value;

        public void Set(Camera v)
        {
            value = v;
        }

        public void Set(CameraReference v)
        {
            value = v.value;
        }

        public void Clear()
        {
            value = null;
        }
    }
}
