/*
 * Hides its game object 0.25 after being told all corrupted animals are purified.
 */
using UnityEngine;

namespace Astrea
{
    public class CorruptedAnimalSkeleton : MonoBehaviour
    {
        public void OnStoreAllCorruptedAnimalsPurified()
        {
            this.Invoke(0.25f, () => { gameObject.SetActive(false); });
        }
    }
}
