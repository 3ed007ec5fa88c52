using System;
using System.Collections;
using GalreNia.Variables;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Pooled VFX that flies from a die to the player and, when it arrives, can burst and run the
    /// action's callback. Subclasses set the particle system up for the flight
    /// (InitializeParticle) and for the time on the player (ParticleArrivedOnPlayer).
    /// </summary>
    public abstract class DiceToPlayerToBurstVFX : MonoBehaviour
    {
        [Header("Dice To Player")]
        [SerializeField] private float diceToPlayerDuration = 0.6f;
        [SerializeField] private AnimationCurve diceToPlayerCurve;
        [SerializeField] private float particlesOnPlayerDuration = 0.8f;
        [SerializeField] private float delayToStore = 1.5f;

        [Header("Burst")]
        [SerializeField] private GameObject burstVFX;

        [Header("Assets")]
        [SerializeField] private GameObjectReference playerGameObjectReference;

        [Header("Components")]
        [SerializeField] protected ParticleSystem diceToPlayerParticleSystem;

        /// <summary>
        /// Only the instance given activateBurstVFX bursts on arrival and runs action, so several
        /// dice can fly to the player while the action fires once.
        /// </summary>
        public void Initialize(Vector3 dicePosition, bool activateBurstVFX, Action action)
        {
            InitializeParticle();

            transform.position = dicePosition;
            burstVFX.SetActive(false);

            diceToPlayerParticleSystem.Clear();
            diceToPlayerParticleSystem.Play();

            StartCoroutine(DiceToPlayerCoroutine(activateBurstVFX, action));
        }

        /// <summary>
        /// Sets the particle system up for the flight; called before it plays.
        /// </summary>
        protected abstract void InitializeParticle();

        /// <summary>
        /// Switches the particle system to its on-player look when the flight ends.
        /// </summary>
        protected abstract void ParticleArrivedOnPlayer();

        /// <summary>
        /// The player's position is read when the flight starts. After the time on the player the
        /// emission stops and the object returns to the pool once the live particles are gone.
        /// </summary>
        private IEnumerator DiceToPlayerCoroutine(bool activateBurstVFX, Action action)
        {
            Vector3 startPosition = transform.position;
            Vector3 playerPosition = playerGameObjectReference.value.transform.position;

            yield return CoroutineUtility.CurveRoutine(diceToPlayerDuration, diceToPlayerCurve, (t, v) =>
            {
                transform.position = Vector3.LerpUnclamped(startPosition, playerPosition, v);
            });

            ParticleArrivedOnPlayer();

            if (activateBurstVFX)
            {
                burstVFX.SetActive(true);
                action?.Invoke();
            }

            yield return new WaitForSeconds(particlesOnPlayerDuration);

            diceToPlayerParticleSystem.Stop();
            ReferenceSingleton<PoolHandler>.Instance.StoreObject(gameObject, delayToStore);
        }
    }
}
