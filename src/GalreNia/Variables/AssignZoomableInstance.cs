/*
 * On enable, puts a ZoomableInstance into the shared reference and then destroys this component.
 * When the flag is set, the ZoomableInstance comes from the chosen other GameObject; otherwise it
 * comes from this one. If that object has no ZoomableInstance, GetComponent gives null, and null
 * is what SetValue receives.
 */
using UnityEngine;
using Astrea;
using NaughtyAttributes;

namespace GalreNia.Variables
{
    public class AssignZoomableInstance : MonoBehaviour
    {
        [SerializeField]
        private ZoomableInstanceReference zoomableInstanceReference;

        [SerializeField]
        private bool getZoomableInstanceOnOtherGameObject;

        [SerializeField, ShowIf("getZoomableInstanceOnOtherGameObject")]
        private GameObject zoomableInstanceOnOtherGameObject;

        void OnEnable()
        {
            if(getZoomableInstanceOnOtherGameObject)
            {
                zoomableInstanceReference.SetValue(zoomableInstanceOnOtherGameObject.GetComponent<ZoomableInstance>());
            } 
            else 
            {
                zoomableInstanceReference.SetValue(this.GetComponent<ZoomableInstance>());
            }
            Destroy(this);
        }
    }
}
