/*
 * Sets up the pooled prop as a telescope, passing its skeleton data, particles prefab and sound to
 * TelescopeRewardProp, and keeps the prop in a shared GameObject reference.
 */
using UnityEngine;
using GalreNia.Variables;
using Spine.Unity;
using FMODUnity;

namespace Astrea
{
    [CreateAssetMenu(fileName = "OmenClearingReward", menuName = "Data/Rewards/OmenClearingReward", order = 0)]
    public class OmenClearingReward : ClearingReward
    {
        [Header("OmenClearingReward")]
        [SerializeField] private SkeletonDataAsset telescopeSkeletonDataAsset;
        [SerializeField] private GameObject telescopeParticlesPrefab;
        [SerializeField] private GameObjectReference telescopeRewardPropGameObjectReference;
        [SerializeField] private EventReference telescopeAnimationSFX;

        protected override void InitializePropPrefab(GameObject rewardPropGameObject)
        {
            // Only the first prop is stored; while the reference holds a value, later props do not
            // replace it.
            if (telescopeRewardPropGameObjectReference.value == null)
            {
                telescopeRewardPropGameObjectReference.value = rewardPropGameObject;
            }

            rewardPropGameObject.GetComponent<TelescopeRewardProp>()
                .InitializeTelescope(telescopeSkeletonDataAsset, telescopeParticlesPrefab, telescopeAnimationSFX);
        }
    }
}
