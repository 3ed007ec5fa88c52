using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// The VFX over the player when a heart is lost; losing the last heart adds the lose-game
    /// particles.
    /// </summary>
    public class LoseHeartVFX : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField] private GameObject loseGameParticles;

        public void Initialize(bool loseGame)
        {
            loseGameParticles.SetActive(loseGame);
        }

        /// <summary>
        /// A single lost heart does not call Initialize, so a pooled instance drops the lose-game
        /// particles when it is stored.
        /// </summary>
        private void OnDisable()
        {
            loseGameParticles.SetActive(false);
        }
    }
}
