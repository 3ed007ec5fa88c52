using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Turns the emission of a VFX's particle systems on and off without touching the particles
    /// already alive, so a looping effect can fade out before it returns to the pool.
    /// </summary>
    public class ParticleEmissionController : MonoBehaviour
    {
        [Header("Particles")]
        [SerializeField] private ParticleSystem[] particleSystems;

        /// <summary>
        /// The emission rates the prefab was authored with, restored by SetActive(true).
        /// </summary>
        private ParticleSystem.MinMaxCurve[] defaultEmissionRates;

        /// <summary>
        /// Read on first use rather than in Awake: a panel may switch the emission of an effect
        /// that has never been active.
        /// </summary>
        private ParticleSystem.MinMaxCurve[] DefaultEmissionRates
        {
            get
            {
                if (defaultEmissionRates == null)
                {
                    defaultEmissionRates = new ParticleSystem.MinMaxCurve[particleSystems.Length];

                    for (int i = 0; i < particleSystems.Length; i++)
                    {
                        defaultEmissionRates[i] = particleSystems[i].emission.rateOverTime;
                    }
                }

                return defaultEmissionRates;
            }
        }

        /// <summary>
        /// On: every system emits again at its authored rate (a rate changed by
        /// ChangeSpecificParticleEmissionRate is undone, so a pooled instance starts as authored)
        /// and plays if stopped. Off: no new particles; live ones finish their lifetime.
        /// </summary>
        public void SetActive(bool value)
        {
            ParticleSystem.MinMaxCurve[] defaultRates = DefaultEmissionRates;

            for (int i = 0; i < particleSystems.Length; i++)
            {
                var emission = particleSystems[i].emission;
                emission.enabled = value;

                if (value)
                {
                    emission.rateOverTime = defaultRates[i];

                    if (!particleSystems[i].isPlaying)
                    {
                        particleSystems[i].Play();
                    }
                }
            }
        }

        /// <summary>
        /// Sets one system's emission rate (particles per second) until the next SetActive(true).
        /// </summary>
        public void ChangeSpecificParticleEmissionRate(ParticleSystem particleSystem, float emissionRate)
        {
            // The authored rates are read before the first change, so SetActive(true) can put
            // them back.
            ParticleSystem.MinMaxCurve[] defaultRates = DefaultEmissionRates;

            var emission = particleSystem.emission;
            emission.rateOverTime = emissionRate;
        }

        /// <summary>
        /// Clears every live particle and plays again from the start.
        /// </summary>
        public void RewindParticles()
        {
            for (int i = 0; i < particleSystems.Length; i++)
            {
                particleSystems[i].Clear();
                particleSystems[i].Play();
            }
        }
    }
}
