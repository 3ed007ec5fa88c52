using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// The sentinels' place on the battlefield: one holder per slot. It spawns the run's sentinels
    /// into their slots when the battle starts and plays a sentinel leaving the run.
    /// </summary>
    public class CompanionPanel : MonoBehaviour
    {
        [Header("Holders")]
        [SerializeField] private List<Transform> companionHolders = new List<Transform>();

        [Header("Prefab")]
        [SerializeField] private GameObject companionPrefab;

        [Header("Assets")]
        [SerializeField] private CurrentCompanions currentCompanions;

        [Header("Remove Animation")]
        [SerializeField] private float removeCompanionDuration = 0.5f;

        public List<Transform> CompanionHolders => companionHolders;

        /// <summary>
        /// Spawns one sentinel per runtime companion, each in the holder of its index, and lists
        /// them as the active sentinels.
        /// </summary>
        public void OnInitializeCompanions()
        {
            List<RuntimeCompanion> runtimeCompanions = currentCompanions.RuntimeCompanions;
            for (int i = 0; i < runtimeCompanions.Count && i < companionHolders.Count; i++)
            {
                GameObject companion = Instantiate(companionPrefab, companionHolders[i]);
                CompanionInitializer companionInitializer = companion.GetComponentInChildren<CompanionInitializer>(true);
                companionInitializer.Initialize(runtimeCompanions[i], i);
                currentCompanions.ActiveCompanions.Add(companionInitializer.gameObject);
            }
        }

        /// <summary>
        /// The sentinel shrinks away, then it and its skeleton are destroyed and the callback runs.
        /// </summary>
        public void RemoveCompanionAnimation(GameObject companion, Action afterAnimationAction = null)
        {
            StartCoroutine(RemoveCompanionCoroutine(companion, afterAnimationAction));
        }

        private IEnumerator RemoveCompanionCoroutine(GameObject companion, Action afterAnimationAction)
        {
            SpriteControl spriteControl = companion.GetComponent<SpriteControl>();
            Transform skeletonTransform = spriteControl != null ? spriteControl.SkeletonTransform : null;
            Transform companionRoot = companion.transform.parent != null ? companion.transform.parent : companion.transform;

            Vector3 companionStartingScale = companionRoot.localScale;
            Vector3 skeletonStartingScale = skeletonTransform != null ? skeletonTransform.localScale : Vector3.one;

            yield return CoroutineUtility.CurveRoutine(removeCompanionDuration, CoroutineUtility.LinearCurve(), (t, v) =>
            {
                companionRoot.localScale = Vector3.Lerp(companionStartingScale, Vector3.zero, v);
                if (skeletonTransform != null)
                {
                    skeletonTransform.localScale = Vector3.Lerp(skeletonStartingScale, Vector3.zero, v);
                }
            });

            if (skeletonTransform != null)
            {
                Destroy(skeletonTransform.gameObject);
            }
            Destroy(companionRoot.gameObject);

            afterAnimationAction?.Invoke();
        }
    }
}
