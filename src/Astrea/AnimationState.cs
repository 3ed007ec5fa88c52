using System;
using Spine.Unity;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// One entry of AnimationData: which Spine animation plays for an animation type, and the
    /// sprite shown instead for a modded creature that has no skeleton.
    /// </summary>
    [Serializable]
    public class AnimationState
    {
        [SerializeField] private AnimationType animationType;
        [SerializeField, SpineAnimation] private string animationName;
        [SerializeField] private Sprite moddedSprite;

        public Sprite ModdedSprite => moddedSprite;

        /// <summary>
        /// A modded state: a sprite and no Spine animation.
        /// </summary>
        public AnimationState(AnimationType animationType, Sprite moddedSprite)
        {
            this.animationType = animationType;
            this.moddedSprite = moddedSprite;
            animationName = string.Empty;
        }

        public AnimationType GetAnimationType()
        {
            return animationType;
        }

        public string GetAnimationName()
        {
            return animationName;
        }
    }
}
