/*
 * Describes an omen tier: whether it is a boss or event tier, plus its glow color.
 * EventBlessingNameID returns the same constant key for every tier.
 */
using UnityEngine;
using Localization = UnityEngine.Localization;

namespace Astrea
{
    [CreateAssetMenu(menuName = "Data/Battle/Omens System/Omen Tier",
    fileName = "OmenTier")]
    public class OmenTier : ScriptableObject
    {
        [SerializeField]
        private bool boss;
        public bool Boss => boss;

        [SerializeField]
        private bool eventTier;
        public bool EventTier => eventTier;

        private const string eventBlessingNameID = "EventBlessingName";
        public string EventBlessingNameID => eventBlessingNameID;

        [SerializeField]
        private UnityEngine.Color omenGlowColor;
        public UnityEngine.Color OmenGlowColor => omenGlowColor;
    }
}
