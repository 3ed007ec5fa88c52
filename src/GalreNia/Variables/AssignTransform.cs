/*
 * When enabled, stores this object's own Transform in the referenced asset, then destroys the
 * component.
 */
using UnityEngine;

namespace GalreNia.Variables
{
    public class AssignTransform : MonoBehaviour
    {
        public TransformReference transformReference;

        void OnEnable()
        {
            transformReference.value = transform;
            Destroy(this);
        }
    }
}
