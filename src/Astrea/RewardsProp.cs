/*
 * Base for reward props: OnGoToMap returns the object to the pool after a fixed 0.25 s, and
 * subclasses add their own cleanup.
 */
using UnityEngine;

namespace Astrea
{
    public class RewardsProp : MonoBehaviour
    {
        private const float delayToStoreObject = 0.25f;
        public float DelayToStoreObject => delayToStoreObject;

        public virtual void OnGoToMap()
        {
            ReferenceSingleton<PoolHandler>.Instance.StoreObject(gameObject, delayToStoreObject);
        }
    }
}
