/*
 * On enable, passes the serialized canvas to the canvas asset through Set, then destroys this
 * component so this runs once.
 */
using UnityEngine;

namespace GalreNia.Variables
{
    public class AssignCanvas : MonoBehaviour
    {
        [SerializeField]
        private CanvasReference canvasReference;
        [SerializeField]
        private Canvas canvas;

        void OnEnable()
        {
            canvasReference.Set(canvas);
            Destroy(this);
        }
    }
}
