/*
 * When enabled, stores this component's own GameObject in the referenced asset, then destroys the
 * component.
 */
using UnityEngine;

namespace GalreNia.Variables
{
    public class AssignGameObject : MonoBehaviour
    {
        public GameObjectReference gameObjectReference;

        void OnEnable()
        {
            gameObjectReference.value = gameObject;
            Destroy(this);
        }
    }
}
