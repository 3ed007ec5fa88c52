/*
 * Plays the configured sound effect through the shared SFX handler each time the object is
 * enabled.
 */
using FMODUnity;
using UnityEngine;

namespace Astrea
{
    public class OnEnablePlaySFX : MonoBehaviour
    {
        [SerializeField] private EventReference sfx;

        private void OnEnable()
        {
            ReferenceSingleton<SFXHandler>.Instance.PlaySFX(sfx);
        }
    }
}
