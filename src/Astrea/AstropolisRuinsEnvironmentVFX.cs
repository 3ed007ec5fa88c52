/*
 * Runs two independent, randomly timed spawn loops of pooled debris effects, one for the front
 * prefab and one for the back. OnEnable registers both prefabs with the pool, then starts each
 * loop after its own random first delay. Each pass takes an instance parented to this transform
 * and schedules its return to the pool with a 6 delay through InvokeAlternatives. It then waits a
 * random number of seconds and starts a fresh coroutine for the next pass.
 */
using GalreNia;
using GalreNia.Attributes;
using GalreNia.Extensions;
using System.Collections;
using UnityEngine;

namespace Astrea
{
    public class AstropolisRuinsEnvironmentVFX : MonoBehaviour
    {
        [SerializeField] private RangedInt delayRangeToFirstSpawnVFXFront;
        [SerializeField] private RangedInt delayRangeToFirstSpawnVFXBack;
        [SerializeField] private RangedInt timeRangeToSpawnVFXFront;
        [SerializeField] private RangedInt timeRangeToSpawnVFXBack;
        [SerializeField] private GameObject debrisVfxFrontPrefab;
        [SerializeField] private GameObject debrisVfxBackPrefab;

        #region Unity Methods
        
        private void OnEnable()
        {
            // The pools must exist before the loops request objects by prefab name.
            ReferenceSingleton<PoolHandler>.Instance.AddPool(debrisVfxFrontPrefab);
            ReferenceSingleton<PoolHandler>.Instance.AddPool(debrisVfxBackPrefab);

            // The front and back first delays are drawn separately, so the two loops start out of
            // step with each other.
            InvokeAlternatives.Invoke(this,
                UnityEngine.Random.Range(delayRangeToFirstSpawnVFXFront.minValue, delayRangeToFirstSpawnVFXFront.maxValue), () =>
                {
                    StartCoroutine(SpawnVFXLoopFront());
                });
            
            InvokeAlternatives.Invoke(this,
                UnityEngine.Random.Range(delayRangeToFirstSpawnVFXBack.minValue, delayRangeToFirstSpawnVFXBack.maxValue), () =>
                {
                    StartCoroutine(SpawnVFXLoopBack());
                });
        }

        #endregion
        
        #region Methods

        private IEnumerator SpawnVFXLoopFront()
        {
            // The object is looked up by the prefab's name, which has to match the pool registered
            // in OnEnable.
            GameObject debrisGameObject = ReferenceSingleton<PoolHandler>.Instance.GetObject(debrisVfxFrontPrefab.name, transform);
            InvokeAlternatives.Invoke(this, 6f, () =>
            {
                ReferenceSingleton<PoolHandler>.Instance.StoreObject(debrisGameObject);
            });
            
            yield return new WaitForSeconds(UnityEngine.Random.Range(timeRangeToSpawnVFXFront.minValue, timeRangeToSpawnVFXFront.maxValue));
            // Each pass ends by starting a new coroutine instead of looping. Deactivating the
            // GameObject stops the chain, and OnEnable starts a new one.
            StartCoroutine(SpawnVFXLoopFront());
        }
        
        private IEnumerator SpawnVFXLoopBack()
        {
            GameObject debrisGameObject = ReferenceSingleton<PoolHandler>.Instance.GetObject(debrisVfxBackPrefab.name, transform);
            InvokeAlternatives.Invoke(this, 6f, () =>
            {
                ReferenceSingleton<PoolHandler>.Instance.StoreObject(debrisGameObject);
            });

            // Same timing scheme as the front loop, with the wait drawn from the back range.
            yield return new WaitForSeconds(UnityEngine.Random.Range(
              timeRangeToSpawnVFXBack.minValue, timeRangeToSpawnVFXBack.maxValue));
            StartCoroutine(SpawnVFXLoopBack());
        }
        
        #endregion
    }
}
