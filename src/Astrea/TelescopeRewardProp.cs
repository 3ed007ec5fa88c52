/*
 * Sets up a telescope prop whose Spine animation stays frozen until it plays. InitializeTelescope
 * stores the sound, loads the skeleton data, freezes the animation and fetches pooled particles as
 * a child of the skeleton. Unless reward animations are disabled, it starts a coroutine that
 * waits, plays the sound and runs the animation once. A shuffle freezes and replays the same
 * sequence, and OnGoToMap returns the particles with the RewardsProp storage delay.
 */
using DG.Tweening;
using System.Collections;
using FMODUnity;
using Spine;
using Spine.Unity;
using UnityEngine;

namespace Astrea
{
	public class TelescopeRewardProp : MonoBehaviour
	{
		[Header("Animation")]
		[SerializeField] private float delayToPlayTelescopeAnimation;
		[SerializeField] private SkeletonAnimation skeletonAnimation;
		[SerializeField, SpineAnimation(dataField: "skeletonDataAsset")] private string animationName;
		[SerializeField] private RewardsProp rewardsProp;
		private GameObject telescopeParticles;
		private EventReference telescopeAnimationSFX;

		public void InitializeTelescope(SkeletonDataAsset telescopeSkeletonDataAsset, GameObject telescopeParticlesPrefab, EventReference telescopeAnimationSFX)
		{
			this.telescopeAnimationSFX = telescopeAnimationSFX;
			skeletonAnimation.skeletonDataAsset = telescopeSkeletonDataAsset;
			skeletonAnimation.ClearState();
			skeletonAnimation.Initialize(true);
			skeletonAnimation.AnimationState.TimeScale = 0;

			// Kept in a field so OnGoToMap can return the particles to the pool.
			telescopeParticles = ReferenceSingleton<PoolHandler>.Instance.GetObject(telescopeParticlesPrefab.name,
				skeletonAnimation.transform);

			if (!ReferenceSingleton<GameplayHandler>.Instance.DisableRewardsAnimation)
			{
				StartCoroutine(PlayTelescopeRewardAnimation());
			}
		}

		private IEnumerator PlayTelescopeRewardAnimation()
		{
			yield return new WaitForSeconds(delayToPlayTelescopeAnimation);
			ReferenceSingleton<SFXHandler>.Instance.PlaySFX(telescopeAnimationSFX);

			skeletonAnimation.AnimationState.TimeScale = 1;
			TrackEntry trackEntry = skeletonAnimation.state.SetAnimation(0, animationName, false);
			yield return new WaitForSpineAnimationComplete(trackEntry);
		}

		public void OnShuffleRewardButtonPressed()
		{
			// The animation is frozen so it holds still during the delay before the replay.
			skeletonAnimation.AnimationState.TimeScale = 0;
			StartCoroutine(PlayTelescopeRewardAnimation());
		}

		public void OnGoToMap()
		{
			// Null when InitializeTelescope has not run, so nothing is stored.
			if (telescopeParticles != null)
			{
				ReferenceSingleton<PoolHandler>.Instance.StoreObject(telescopeParticles,
					rewardsProp.DelayToStoreObject);
			}
		}
	}
}
