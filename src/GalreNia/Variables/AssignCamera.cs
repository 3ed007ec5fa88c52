/*
 * On enable, writes the serialized camera into the shared camera asset, then destroys this
 * component so the write happens once.
 */
using UnityEngine;

namespace GalreNia.Variables
{
    public class AssignCamera : MonoBehaviour
    {
        [SerializeField]
        private CameraReference cameraReference;
        [SerializeField]
        private Camera cam;

        void OnEnable()
        {
            cameraReference.value = cam;
            Destroy(this);
        }
    }
}
