/*
 * Hides its own GameObject when the public disable method runs.
 */
using UnityEngine;

namespace Astrea
{
    public class FalseProphecyImage : MonoBehaviour
    {
        public void OnDisableFalseProphecyImage()
        {
            gameObject.SetActive(false);
        }
    }
}
