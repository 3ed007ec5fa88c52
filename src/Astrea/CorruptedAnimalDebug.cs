/*
 * Shows an animal's Spine skeleton in a UI graphic by assigning its skeleton data asset and
 * re-initializing the graphic. AnimationData and its SkeletonDataAsset must be non-null, which
 * BattlePackageDebugPanel checks before calling.
 */
using UnityEngine;
using Spine.Unity;

namespace Astrea
{
    public class CorruptedAnimalDebug : MonoBehaviour
    {
        [SerializeField]
        private SkeletonGraphic skeletonGraphic;

        public void Initialize(CorruptedAnimalData corruptedAnimalData)
        {
            skeletonGraphic.skeletonDataAsset = corruptedAnimalData.AnimationData.SkeletonDataAsset;
            skeletonGraphic.Initialize(true);
        }
    }
}
