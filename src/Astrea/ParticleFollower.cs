using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Keeps a pooled effect on a die: it jumps to the die when initialized and follows it every
    /// frame until the die is disabled or destroyed, or the effect is stored.
    /// </summary>
    public class ParticleFollower : MonoBehaviour
    {
        private Transform target;

        public void Initialize(DiceInstance diceInstance)
        {
            target = diceInstance.transform;
            transform.position = target.position;
        }

        private void LateUpdate()
        {
            if (target == null)
            {
                return;
            }

            if (!target.gameObject.activeInHierarchy)
            {
                target = null;
                return;
            }

            transform.position = target.position;
        }

        /// <summary>
        /// A stored effect forgets its die, so the next use starts clean.
        /// </summary>
        private void OnDisable()
        {
            target = null;
        }
    }
}
