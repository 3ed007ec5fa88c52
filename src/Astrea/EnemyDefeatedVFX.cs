/*
 * Shows the extra boss particles only when the defeated enemy is a boss; for any other enemy they
 * are switched off.
 */
using GalreNia;
using GalreNia.Attributes;
using GalreNia.Extensions;
using UnityEngine;

namespace Astrea
{
    public class EnemyDefeatedVFX : MonoBehaviour
    {
        [SerializeField] private GameObject bossParticles;

        public void Initialize(bool boss)
        {
            bossParticles.SetActive(boss);
        }
    }
}
