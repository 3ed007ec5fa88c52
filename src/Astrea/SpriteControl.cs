/*
 * Builds a separate Spine skeleton object for a unit and plays its animations by AnimationType on
 * a single track. Every play goes through PlayAnimationForced. It records the last looping
 * animation as the one to return to and sets the entry's loop and mix. On completion it chains to
 * that animation or to the idle loop, as the AnimationChangeType asks, then runs the caller's
 * callback. Hit effects switch one shader float at a time on the skeleton's renderer through a
 * shared MaterialPropertyBlock. Before SpawnSkeletonAnimation, plays only run their callback and
 * effects do nothing.
 */
using System;
using System.Collections;
using Spine.Unity;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Drives a unit's Spine skeleton: plays its animations by type, chains them back to the
    /// previous or idle animation, and plays the short visual effects of hits.
    /// The skeleton lives on its own object (SkeletonTransform), spawned beside the unit.
    /// </summary>
    public class SpriteControl : MonoBehaviour
    {
        /// <summary>
        /// Every animation plays on this one track, so each play replaces the one before it.
        /// </summary>
        private const int ANIMATION_TRACK = 0;
        /// <summary>
        /// Shader float names. The three effect phases are set to 1 for an effect and back to 0
        /// after it, while the outline is set to defaultOutlineBrightness.
        /// </summary>
        private const string blinkPropertyName = "_FillPhase";
        private const string purifyPropertyName = "_PurifyPhase";
        private const string corruptPropertyName = "_CorruptPhase";
        private const string outlineBrightnessPropertyName = "_OutlineBrightness";

        [Header("Animation")]
        [SerializeField] protected AnimationData animationData;
        [SerializeField] protected float defaultMixDuration = 0.1f;

        [Header("Light")]
        [SerializeField] protected SpriteRenderer lightSprite;

        [Header("Units Misc Data")]
        [SerializeField] protected bool enableUnitsMiscData;
        [SerializeField] protected UnitsMiscData unitsMiscData;

        [Header("Visual Effects")]
        [SerializeField] protected float visualEffectDuration = 0.15f;
        [SerializeField] protected float defaultOutlineBrightness = 1f;

        /// <summary>
        /// Root of the skeleton, not parented to this object. It is destroyed by hand on respawn
        /// and in OnDestroy.
        /// </summary>
        protected Transform skeletonTransform;
        protected SkeletonAnimation animationSkeleton;
        protected MeshRenderer skeletonMeshRenderer;
        protected MaterialPropertyBlock materialPropertyBlock;

        /// <summary>
        /// Null until the first play. IsAnimationPlaying and AnimationCompleted compare against it.
        /// </summary>
        private AnimationType currentAnimationType = AnimationType.Null;
        /// <summary>
        /// The looping animation that ReturnToPrevious goes back to.
        /// </summary>
        private AnimationType previousAnimationType = AnimationType.Idle;
        /// <summary>
        /// The running effect, kept so a new effect can stop it first.
        /// </summary>
        private Coroutine visualEffectCoroutine;

        #region Getters
        public Transform SkeletonTransform => skeletonTransform;
        public Transform AnimationSkeletonTransform => animationSkeleton.transform;
        #endregion

        /// <summary>
        /// Builds the skeleton object: a root placed at the unit, holding the Spine skeleton and its
        /// renderer, then starts the idle animation. A skeleton spawned before is destroyed first.
        /// </summary>
        protected virtual void SpawnSkeletonAnimation()
        {
            if (skeletonTransform != null)
            {
                Destroy(skeletonTransform.gameObject);
            }

            GameObject skeletonRoot = new GameObject(name + " Skeleton");
            skeletonTransform = skeletonRoot.transform;
            skeletonTransform.position = transform.position;

            GameObject skeletonGameObject = new GameObject("Animation Skeleton");
            // Parented with worldPositionStays false, so the skeleton sits at the root's origin.
            skeletonGameObject.transform.SetParent(skeletonTransform, false);
            animationSkeleton = skeletonGameObject.AddComponent<SkeletonAnimation>();
            skeletonMeshRenderer = skeletonGameObject.AddComponent<MeshRenderer>();
            materialPropertyBlock = new MaterialPropertyBlock();

            animationSkeleton.skeletonDataAsset = animationData != null ? animationData.SkeletonDataAsset : null;
            animationSkeleton.Initialize(true);

            // Reset so the first play takes no type from a destroyed skeleton. The new skeleton
            // has no track entry, so the idle set next as previous is kept.
            currentAnimationType = AnimationType.Null;
            previousAnimationType = GetIdleAnimationType();
            PlayAnimationForced(GetIdleAnimationType(), AnimationChangeType.StayInTheNewAnimationLooping);
        }

        /// <summary>
        /// The idle loop the unit goes back to; units whose idle depends on their state override it.
        /// </summary>
        protected virtual AnimationType GetIdleAnimationType()
        {
            return AnimationType.Idle;
        }

        #region Animations
        /// <summary>
        /// Plays the animation unless it is the one already playing (then only the callback runs
        /// once it ends as asked).
        /// </summary>
        public void PlayAnimation(AnimationType animationType, AnimationChangeType animationChangeType = AnimationChangeType.ReturnToIdleAnimation, Action afterAnimationAction = null)
        {
            // Restarting is skipped when the same animation is on the track. The callback then
            // runs at once, not when that animation ends.
            if (IsAnimationPlaying(animationType))
            {
                afterAnimationAction?.Invoke();
                return;
            }
            PlayAnimationForced(animationType, animationChangeType, afterAnimationAction);
        }

        /// <summary>
        /// Restarts the animation even if it is playing. A unit without that animation stays as it
        /// is and the callback runs at once.
        /// </summary>
        public void PlayAnimationForced(AnimationType animationType, AnimationChangeType animationChangeType = AnimationChangeType.ReturnToIdleAnimation, Action afterAnimationAction = null)
        {
            // This guard also covers calls made before SpawnSkeletonAnimation.
            if (animationSkeleton == null || !HasAnimation(animationType))
            {
                afterAnimationAction?.Invoke();
                return;
            }

            // Only a looping animation (an idle or a held pose) is one to return to.
            Spine.TrackEntry currentTrackEntry = GetCurrentTrackEntry();
            // Example: going from looping Idle to Attack makes Idle the previous animation. Going
            // from the one-shot Attack to Hit leaves previous as Idle, so Hit with
            // ReturnToPrevious goes back to Idle.
            if (currentAnimationType != animationType && currentTrackEntry != null && currentTrackEntry.Loop)
            {
                previousAnimationType = currentAnimationType;
            }
            currentAnimationType = animationType;

            // Only StayInTheNewAnimationLooping loops; every other change type plays once.
            bool loop = animationChangeType == AnimationChangeType.StayInTheNewAnimationLooping;
            Spine.TrackEntry trackEntry = animationSkeleton.AnimationState.SetAnimation(ANIMATION_TRACK, animationData.GetAnimationByType(animationType), loop);
            trackEntry.MixDuration = defaultMixDuration;

            // Complete fires at the end of every loop cycle, so this flag limits the chain and the
            // callback to the first one.
            bool completed = false;
            trackEntry.Complete += entry =>
            {
                if (completed)
                {
                    return;
                }
                completed = true;
                AnimationCompleted(animationType, animationChangeType);
                // The callback runs even when AnimationCompleted did not chain because another
                // animation took over.
                afterAnimationAction?.Invoke();
            };
        }

        private void AnimationCompleted(AnimationType animationType, AnimationChangeType animationChangeType)
        {
            // Only the animation still on the track chains on; one replaced meanwhile does not.
            if (currentAnimationType != animationType)
            {
                return;
            }

            // Change types that stay in the new animation chain nothing. The chained play always
            // loops.
            switch (animationChangeType)
            {
                case AnimationChangeType.ReturnToPrevious:
                    PlayAnimationForced(previousAnimationType, AnimationChangeType.StayInTheNewAnimationLooping);
                    break;
                case AnimationChangeType.ReturnToIdleAnimation:
                    PlayAnimationForced(GetIdleAnimationType(), AnimationChangeType.StayInTheNewAnimationLooping);
                    break;
            }
        }

        public void PlayAnimationForcedIfSpecificAnimationIsNotPlaying(AnimationType animationType, AnimationType animationTypeNotPlaying, AnimationChangeType animationChangeType, Action afterAnimationAction = null)
        {
            PlayAnimationForcedIfSpecificAnimationIsNotPlaying(animationType, new AnimationType[] { animationTypeNotPlaying }, animationChangeType, afterAnimationAction);
        }

        /// <summary>
        /// Nothing is played, and the callback does not run, while one of the given animations is
        /// playing.
        /// </summary>
        public void PlayAnimationForcedIfSpecificAnimationIsNotPlaying(AnimationType animationType, AnimationType[] animationTypesNotPlaying, AnimationChangeType animationChangeType, Action afterAnimationAction = null)
        {
            // Any one of the listed animations playing blocks the play. An empty array never
            // blocks.
            for (int i = 0; i < animationTypesNotPlaying.Length; i++)
            {
                if (IsAnimationPlaying(animationTypesNotPlaying[i]))
                {
                    return;
                }
            }
            PlayAnimationForced(animationType, animationChangeType, afterAnimationAction);
        }

        public void PlayAnimationIfSpecificAnimationIsNotPlaying(AnimationType animationType, AnimationType animationTypeNotPlaying, AnimationChangeType animationChangeType, Action afterAnimationAction = null)
        {
            if (IsAnimationPlaying(animationTypeNotPlaying))
            {
                return;
            }
            // This goes through PlayAnimation, so an animation already on the track is not
            // restarted.
            PlayAnimation(animationType, animationChangeType, afterAnimationAction);
        }

        public bool HasAnimation(AnimationType animationType)
        {
            return animationData != null && animationData.HasAnimation(animationType);
        }

        /// <summary>
        /// True while the animation is on the track: a one-shot until it completes, a loop until it
        /// is replaced.
        /// </summary>
        public bool IsAnimationPlaying(AnimationType animationType)
        {
            if (currentAnimationType != animationType)
            {
                return false;
            }
            Spine.TrackEntry trackEntry = GetCurrentTrackEntry();
            // Example: Die played with StayInTheNewAnimationNotLooping stays current after it
            // ends, but reads false once its entry is complete.
            return trackEntry != null && (trackEntry.Loop || !trackEntry.IsComplete);
        }

        public float GetAnimationDuration(AnimationType animationType)
        {
            // Returns 0 when no AnimationData is assigned.
            return animationData != null ? animationData.GetAnimationDuration(animationType) : 0f;
        }

        public Spine.TrackEntry GetCurrentTrackEntry()
        {
            return animationSkeleton != null ? animationSkeleton.AnimationState.GetCurrent(ANIMATION_TRACK) : null;
        }

        public void SetMixDuration(float mixDuration)
        {
            // Only the current entry changes. The next play sets defaultMixDuration again.
            Spine.TrackEntry trackEntry = GetCurrentTrackEntry();
            if (trackEntry != null)
            {
                trackEntry.MixDuration = mixDuration;
            }
        }
        #endregion

        #region Visual Effects
        public void PlayVisualEffect(VisualEffectType visualEffectType)
        {
            if (skeletonMeshRenderer == null)
            {
                return;
            }

            // An interrupted effect would leave its property at 1, so all three are zeroed before
            // the new one starts.
            if (visualEffectCoroutine != null)
            {
                StopCoroutine(visualEffectCoroutine);
                ResetVisualEffects();
            }

            // Any type other than Purify and Corrupt uses the blink property.
            string propertyName = blinkPropertyName;
            switch (visualEffectType)
            {
                case VisualEffectType.Purify:
                    propertyName = purifyPropertyName;
                    break;
                case VisualEffectType.Corrupt:
                    propertyName = corruptPropertyName;
                    break;
            }
            visualEffectCoroutine = StartCoroutine(VisualEffectCoroutine(propertyName));
        }

        private IEnumerator VisualEffectCoroutine(string propertyName)
        {
            skeletonMeshRenderer.SetRendererFloat(materialPropertyBlock, propertyName, 1);
            // Scaled time, so the effect lasts visualEffectDuration seconds of game time.
            yield return new WaitForSeconds(visualEffectDuration);
            skeletonMeshRenderer.SetRendererFloat(materialPropertyBlock, propertyName, 0);
            visualEffectCoroutine = null;
        }

        private void ResetVisualEffects()
        {
            skeletonMeshRenderer.SetRendererFloat(materialPropertyBlock, blinkPropertyName, 0);
            skeletonMeshRenderer.SetRendererFloat(materialPropertyBlock, purifyPropertyName, 0);
            skeletonMeshRenderer.SetRendererFloat(materialPropertyBlock, corruptPropertyName, 0);
        }

        public void OnBlink()
        {
            PlayVisualEffect(VisualEffectType.Blink);
        }

        protected void ResetOutlineBrightness()
        {
            if (skeletonMeshRenderer != null)
            {
                skeletonMeshRenderer.SetRendererFloat(materialPropertyBlock, outlineBrightnessPropertyName, defaultOutlineBrightness);
            }
        }
        #endregion

        #region Corruption Reactions
        public virtual void OnReceivePurify()
        {
            PlayVisualEffect(VisualEffectType.Purify);
            if (animationData != null)
            {
                // The effect starts before AnimationData reacts. GetComponent gives null when this
                // object has no CorruptionStats.
                animationData.OnReceivePurify(this, GetComponent<CorruptionStats>());
            }
        }

        public virtual void OnReceiveCorruption()
        {
            PlayVisualEffect(VisualEffectType.Corrupt);
            if (animationData != null)
            {
                animationData.OnReceiveCorruption(this, GetComponent<CorruptionStats>());
            }
        }

        /// <summary>
        /// Plays Die once and then stays in the defeated loop.
        /// </summary>
        public virtual void OnReceiveFatalDamage()
        {
            // Die plays once, then its callback switches to the DieIdle loop. A unit with no Die
            // animation goes straight to DieIdle, because the callback runs at once.
            PlayAnimationForced(AnimationType.Die, AnimationChangeType.StayInTheNewAnimationNotLooping, () =>
            {
                PlayAnimationForced(AnimationType.DieIdle, AnimationChangeType.StayInTheNewAnimationLooping);
            });
        }
        #endregion

        protected virtual void OnDestroy()
        {
            // The skeleton root is not a child of this object, so it would outlive the unit
            // without this.
            if (skeletonTransform != null)
            {
                Destroy(skeletonTransform.gameObject);
            }
        }
    }
}
