/*
 * Asset holding a GameObject in a public field. The field can be assigned directly, through Set,
 * or cleared to null with Clear.
 */
using UnityEngine;

namespace GalreNia.Variables
{
    [CreateAssetMenu(menuName = "Variables References/GameObject Reference")]
    public class GameObjectReference : ScriptableObject
    {
        public GameObject value;

        public void Set(GameObject v)
        {
            value = v;
        }

        public void Clear()
        {
            value = null;
        }
    }
}
