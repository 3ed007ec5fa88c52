/*
 * Shows or hides this object according to the global VFX setting, and forwards disable requests to
 * the linked animation component.
 */
using GalreNia;
using GalreNia.Attributes;
using UnityEngine;

namespace Astrea
{
    public class UnlockableVFX : MonoBehaviour
    {
        [SerializeField] private GalreNia.DisableVFXAnimation disableVFXAnimation;
        
        public void TryActivateUnlockableVFX()
        {
            // The setting is read only at call time, so later changes to it take effect on the
            // next call.
            if (ReferenceSingleton<GalreNia.VFXHandler>.Instance.IsVFXEnabled())
            {
                gameObject.SetActive(true);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

        public void OnDisableUnlockableVFXParticleEmissionController()
        {
            disableVFXAnimation.DisableVFX();
        }

    }
}
