using Spine.Unity;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// The animated picture of an event in the events panel.
    /// </summary>
    public class EventSpritesSkeleton : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField] private SkeletonGraphic skeletonGraphic;

        public SkeletonGraphic SkeletonGraphic => skeletonGraphic;
    }
}
