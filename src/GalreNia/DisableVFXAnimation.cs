using Astrea;
using UnityEngine;

namespace GalreNia
{
    /// <summary>
    /// Switches a looping VFX off gently: its emission stops at once, and the object is deactivated
    /// once the particles already alive have faded.
    /// </summary>
    public class DisableVFXAnimation : MonoBehaviour
    {
        [Header("Values")]
        [SerializeField] private float delayToDisable = 1f;

        [Header("Components")]
        [SerializeField] private ParticleEmissionController particleEmissionController;

        /// <summary>
        /// Shown again after a DisableVFX, the effect emits again.
        /// </summary>
        private void OnEnable()
        {
            particleEmissionController.SetActive(true);
        }

        public void DisableVFX()
        {
            particleEmissionController.SetActive(false);

            InvokeAlternatives.Invoke(this, delayToDisable, () =>
            {
                gameObject.SetActive(false);
            });
        }
    }
}
