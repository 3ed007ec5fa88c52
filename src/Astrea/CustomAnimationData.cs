using System.Collections;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Creature-specific animation logic that AnimationData hands its callbacks to when custom
    /// animation data is enabled. Each callback does nothing by default (the purify callback
    /// reports it did not handle the purification, the animation-type queries answer
    /// AnimationType.Null so the caller keeps its default animation); a creature's asset
    /// overrides the ones it needs.
    /// </summary>
    public abstract class CustomAnimationData : ScriptableObject
    {
        public virtual void OnReceiveCorruption(SpriteControl spriteControl, CorruptionStats corruptionStats, AnimationData animationData)
        {
        }

        /// <summary>
        /// True when this logic played the unit's reaction to the purification itself.
        /// </summary>
        public virtual bool OnReceivePurify(SpriteControl spriteControl, CorruptionStats corruptionStats, AnimationData animationData)
        {
            return false;
        }

        public virtual void OnActivateDice(GameObject source)
        {
        }

        public virtual AnimationType GetCustomAttackAnimationType(SpriteControl spriteControl, EnemySFXData enemySFXData)
        {
            return AnimationType.Null;
        }

        public virtual AnimationType GetCustomOvercorruptAnimationType(SpriteControl spriteControl, EnemySFXData enemySFXData)
        {
            return AnimationType.Null;
        }

        public virtual void AfterVanishAnimationLogic(SpriteControl spriteControl)
        {
        }

        public virtual IEnumerator CustomBeingPurifiedAnimationCoroutine(SpriteControl spriteControl)
        {
            yield break;
        }
    }
}
