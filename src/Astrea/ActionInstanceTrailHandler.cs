using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// The particle trail that follows an action instance while it is dragged. The trail comes
    /// from the pool and goes back to it when it is stored (after its particles fade) or killed
    /// (at once).
    /// </summary>
    public class ActionInstanceTrailHandler : MonoBehaviour
    {
        [Header("Trail")]
        [SerializeField] private GameObject trailPrefab;
        [SerializeField] private Transform transformToFollow;
        [SerializeField] private int trailLayer;

        private DiceTrailDragging currentTrail;

        /// <summary>
        /// Does nothing while a trail is already following.
        /// </summary>
        public void SpawnTrail()
        {
            if (currentTrail != null)
            {
                return;
            }

            GameObject trail = ReferenceSingleton<PoolHandler>.Instance.GetObject(trailPrefab.name, transformToFollow.position);
            currentTrail = trail.GetComponent<DiceTrailDragging>();
            currentTrail.Initialize(transformToFollow, trailLayer);
            currentTrail.SetActiveTrail(true);
        }

        /// <summary>
        /// A die thrown out of the tray keeps its trail but with the lower emission of a die that
        /// stopped following the mouse.
        /// </summary>
        public void TryDiscardDiceFromTraySetTrailEmissionRate()
        {
            if (currentTrail != null)
            {
                currentTrail.StopFollowingMouseParticlesEmissionRate();
            }
        }

        /// <summary>
        /// Lets the live particles finish before the trail returns to the pool.
        /// </summary>
        public void StoreTrail()
        {
            if (currentTrail != null)
            {
                currentTrail.StoreParticles();
                currentTrail = null;
            }
        }

        public void KillTrail()
        {
            if (currentTrail != null)
            {
                ReferenceSingleton<PoolHandler>.Instance.StoreObject(currentTrail.gameObject);
                currentTrail = null;
            }
        }
    }
}
