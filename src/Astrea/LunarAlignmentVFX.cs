/*
 * A variant of the dice-to-player-to-burst effect that swaps the shared particle system between
 * two parameter sets. While particles travel from the dice it uses the system's prefab values, and
 * once the base class reports arrival it uses the serialized on-player values. Awake caches the
 * travel values so that InitializeParticle can restore them when an instance is reused after an
 * arrival has changed them.
 */
using GalreNia.Attributes;
using UnityEngine;

namespace Astrea
{
    public class LunarAlignmentVFX : DiceToPlayerToBurstVFX
    {
        [Header("Particles on Player")]
        [SerializeField] private float particlesOnPlayerStartLifeTimeMin;
        [SerializeField] private float particlesOnPlayerStartLifeTimeMax;
        [SerializeField] private float particlesOnPlayerRadialVelocity;
        [SerializeField] private float particlesOnPlayerShapeRadius;
        [SerializeField] private float particlesOnPlayerShapeRadiusThickness;

        /// <summary>
        /// A snapshot of the prefab's own travel settings, which stays at zero until Awake has run.
        /// </summary>
        private float particleDiceToPlayerStartLifeTimeMin;
        private float particleDiceToPlayerStartLifeTimeMax;
        private float particleDiceToPlayerRadialVelocity;
        private float particleDiceToPlayerShapeRadius;
        private float particleDiceToPlayerShapeRadiusThickness;

        private void Awake()
        {
            particleDiceToPlayerStartLifeTimeMin =
                diceToPlayerParticleSystem.main.startLifetime.constantMin;
            particleDiceToPlayerStartLifeTimeMax =
                diceToPlayerParticleSystem.main.startLifetime.constantMax;

            particleDiceToPlayerRadialVelocity =
                diceToPlayerParticleSystem.velocityOverLifetime.radialMultiplier;

            particleDiceToPlayerShapeRadius = diceToPlayerParticleSystem.shape.radius;
            particleDiceToPlayerShapeRadiusThickness =
                diceToPlayerParticleSystem.shape.radiusThickness;
        }

        protected override void InitializeParticle()
        {
            // Particle module structs write through to the system, so editing the local copy
            // changes the live particles.
            var main = diceToPlayerParticleSystem.main;
            main.startLifetime = new ParticleSystem.MinMaxCurve(
                particleDiceToPlayerStartLifeTimeMin, particleDiceToPlayerStartLifeTimeMax);

            var velocityOverLifetime = diceToPlayerParticleSystem.velocityOverLifetime;
            velocityOverLifetime.radialMultiplier = particleDiceToPlayerRadialVelocity;

            var shape = diceToPlayerParticleSystem.shape;
            shape.radius = particleDiceToPlayerShapeRadius;
            shape.radiusThickness = particleDiceToPlayerShapeRadiusThickness;
        }

        protected override void ParticleArrivedOnPlayer()
        {
            var main = diceToPlayerParticleSystem.main;
            // Lifetime becomes a random range between the two serialized bounds; for example, 0.5
            // and 1.2 give each new particle a lifetime somewhere in that span.
            main.startLifetime = new ParticleSystem.MinMaxCurve(particlesOnPlayerStartLifeTimeMin,
                particlesOnPlayerStartLifeTimeMax);

            var velocityOverLifetime = diceToPlayerParticleSystem.velocityOverLifetime;
            velocityOverLifetime.radialMultiplier = particlesOnPlayerRadialVelocity;

            var shape = diceToPlayerParticleSystem.shape;
            shape.radius = particlesOnPlayerShapeRadius;
            shape.radiusThickness = particlesOnPlayerShapeRadiusThickness;
        }
    }
}
