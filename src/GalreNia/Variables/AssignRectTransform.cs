/*
 * On enable, hands the serialized RectTransform to the shared reference asset through Set, then
 * destroys this component so it does not run again.
 */
using UnityEngine;

namespace GalreNia.Variables
{
    public class AssignRectTransform : MonoBehaviour
    {
        [SerializeField]
        private RectTransform rectTransform;
        [SerializeField]
        private RectTransformReference rectTransformReference;

        void OnEnable()
        {
            rectTransformReference.Set(rectTransform);
            Destroy(this);
        }
    }
}
