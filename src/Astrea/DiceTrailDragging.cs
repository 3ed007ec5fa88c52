/*
 * Keeps a particle effect on a target transform every frame while something is dragged. The caller
 * switches the glow, trail and emission rate on and off, and the effect returns itself to the pool
 * when finished.
 */
using DemiLib;
using GalreNia;
using GalreNia.Attributes;
using UnityEngine;

namespace Astrea
{
    public class DiceTrailDragging : MonoBehaviour
    {
        [Header("Values")]
        [SerializeField] private float stopFollowingMouseParticlesEmissionRate;
        
        [Header("Components")]
        [SerializeField] private ParticleEmissionController particleEmissionController;
        [SerializeField] private ParticleSystem glow;
        [SerializeField] private ParticleSystem particles;
        [SerializeField] private ParticleSystem trail;

        private Transform gameObjectToFollow;

        #region Unity Methods
        
        /// <summary>
        /// Call this before Update needs the follow target. It starts with the glow on and the
        /// trail off, and re-enables the component that StoreParticles turns off.
        /// </summary>
        public void Initialize(Transform gameObjectToFollow, int layerIndex)
        {
            transform.SetLayerAndChildLayers(layerIndex);
            this.gameObjectToFollow = gameObjectToFollow;
            particleEmissionController.SetActive(true);
            SetActiveTrail(false);
            SetActiveGlow(true);
            enabled = true;
        }

        private void Update()
        {
            // Follows by copying the position only; rotation and scale are left alone.
            transform.position = gameObjectToFollow.position;
        }

        #endregion
        
        #region Methods
        
        public void SetActiveGlow(bool value)
        {
            glow.gameObject.SetActive(value);
        }

        public void SetActiveTrail(bool value)
        {
            trail.gameObject.SetActive(value);
        }

        /// <summary>
        /// Changes only the emission of the 'particles' system to the configured rate; glow and
        /// trail are untouched.
        /// </summary>
        public void StopFollowingMouseParticlesEmissionRate()
        {
            particleEmissionController.ChangeSpecificParticleEmissionRate(particles,
                stopFollowingMouseParticlesEmissionRate);
        }

        public void StoreParticles()
        {
            particleEmissionController.SetActive(false);
            enabled = false;
            // Emission and following stop first, then the pool takes the object back with a 1.5
            // delay, so particles already emitted stay where they were.
            ReferenceSingleton<PoolHandler>.Instance.StoreObject(gameObject, 1.5f);
        }

        public void SetParticlesLayer(int layerIndex)
        {
            transform.SetLayerAndChildLayers(layerIndex);
        }
        #endregion
    }
}
