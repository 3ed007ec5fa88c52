/*
 * A reusable asset holding a movement duration and curve. PositioningAnimation moves an enemy and
 * its skeleton from their current position to a target, then runs an optional callback.
 */
using System;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "CorruptedAnimalPositioningAnimation", menuName = "Data/Battle/Handlers/CorruptedAnimalPositioningAnimation", order = 0)]
    public class CorruptedAnimalPositioningAnimation : ScriptableObject
    {
        [Header("Positioning")]
        [SerializeField] private float spawningAndLeavingMovementDuration;
        [SerializeField] private AnimationCurve movementCurve;

        public float SpawningAndLeavingMovementDuration => spawningAndLeavingMovementDuration;

        public void PositioningAnimation(Transform enemyTransform, Vector3 finalPosition, Action afterPositioningAnimation = null)
        {
            Vector3 startPosition = enemyTransform.position;
            // The enemy object must carry a SpriteControl so its skeleton transform can be moved
            // alongside it.
            Transform skeletonTransform = enemyTransform.GetComponent<SpriteControl>().SkeletonTransform;

            ReferenceSingleton<GalreNia.CoroutineHandler>.Instance.Run(CoroutineUtility.CurveRoutine(spawningAndLeavingMovementDuration, movementCurve,
            delegate (float t, float v)
            {
                // Vector3.Lerp clamps v to 0..1, so curve values outside that range stop at the
                // start or final position. Both transforms get the same point.
                enemyTransform.position = Vector3.Lerp(startPosition, finalPosition, v);
                skeletonTransform.position = Vector3.Lerp(startPosition, finalPosition, v);
            }, afterPositioningAnimation, false));
        }
    }
}
