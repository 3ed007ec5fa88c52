/*
 * A variant of the dice-to-player-to-burst effect that keeps velocity over lifetime off while
 * particles travel from the dice. Once they reach the player, it turns velocity over lifetime on
 * and applies a new emission rate and emitter shape. Awake caches the prefab's shape so
 * InitializeParticle can put it back when the instance is reused.
 */
using GalreNia.Attributes;
using UnityEngine;

namespace Astrea
{
    public class ShadowMasteryVFX : DiceToPlayerToBurstVFX
    {
        [Header("Particles on Player")]
        [SerializeField] private float particlesOnPlayerEmission;
        [SerializeField] private float particlesOnPlayerShapeRadius;
        [SerializeField] private float particlesOnPlayerShapeRadiusThickness;
        
        private float particleDiceToPlayerShapeRadius;
        private float particleDiceToPlayerShapeRadiusThickness;
        
        private void Awake()
        {
            // Read in Awake, so the cached values are the prefab's own travel shape.
            particleDiceToPlayerShapeRadius = diceToPlayerParticleSystem.shape.radius;
            particleDiceToPlayerShapeRadiusThickness =
                diceToPlayerParticleSystem.shape.radiusThickness;
        }
        
        protected override void InitializeParticle()
        {
            var velocityOverLifetime = diceToPlayerParticleSystem.velocityOverLifetime;
            // During the travel phase there is no velocity-over-lifetime motion.
            velocityOverLifetime.enabled = false;

            var shape = diceToPlayerParticleSystem.shape;
            shape.radius = particleDiceToPlayerShapeRadius;
            shape.radiusThickness = particleDiceToPlayerShapeRadiusThickness;
        }

        protected override void ParticleArrivedOnPlayer()
        {
            var velocityOverLifetime = diceToPlayerParticleSystem.velocityOverLifetime;
            velocityOverLifetime.enabled = true;

            var emission = diceToPlayerParticleSystem.emission;
            // The emission rate switches to the on-player value, in particles per second.
            emission.rateOverTime = particlesOnPlayerEmission;
            
            var shape = diceToPlayerParticleSystem.shape;
            shape.radius = particlesOnPlayerShapeRadius;
            shape.radiusThickness = particlesOnPlayerShapeRadiusThickness;
        }
    }
}
