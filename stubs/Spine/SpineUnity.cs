// Stand-in for spine-unity (namespace Spine.Unity): skeleton components and data assets around the Spine runtime stand-in; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
        [Serializable]
        public class AnimationLength { public string name; public float duration = SkeletonData.DefaultDuration; }

        // Stand-in only: the animations' lengths in seconds (others last SkeletonData.DefaultDuration).
        public List<AnimationLength> animations = new List<AnimationLength>();

        public SkeletonData GetSkeletonData(bool quiet)
        {
            var data = new SkeletonData();
            foreach (var a in animations) if (a?.name != null) data.durations[a.name] = a.duration;
            return data;
        }
    }

    public abstract class SkeletonRenderer : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        // Kept outside the component's fields so Instantiate gives each copy its own state.
        static readonly ConditionalWeakTable<SkeletonRenderer, Spine.AnimationState> states = new ConditionalWeakTable<SkeletonRenderer, Spine.AnimationState>();

        public Spine.AnimationState AnimationState => states.GetValue(this, r => new Spine.AnimationState(() => r.skeletonDataAsset?.GetSkeletonData(true), () => r != null));
        public Spine.AnimationState state => AnimationState;

        public virtual void Initialize(bool overwrite, bool quiet = false)
        {
            if (overwrite) ClearState();
        }

        public void ClearState() { if (states.TryGetValue(this, out var s)) s.ClearTracks(); }
    }

    public class SkeletonAnimation : SkeletonRenderer { }

    public class SkeletonGraphic : SkeletonRenderer { }

    // Waits until the entry completes (or ends without completing).
    public class WaitForSpineAnimationComplete : CustomYieldInstruction
    {
        bool done;

        public WaitForSpineAnimationComplete(TrackEntry trackEntry)
        {
            if (trackEntry == null) { done = true; return; }
            trackEntry.Complete += _ => done = true;
            trackEntry.End += _ => done = true;
        }

        public override bool keepWaiting => !done;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpineAnimation : PropertyAttribute
    {
        public SpineAnimation(string startsWith = "", string dataField = "", bool includeNone = true, bool fallbackToTextField = false) { }
    }
}
