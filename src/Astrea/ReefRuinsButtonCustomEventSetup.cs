using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// The Reef Ruins event: the first press on a vessel opens it in the event picture, and the
    /// pressed description names what lies inside.
    /// </summary>
    [CreateAssetMenu(fileName = "ReefRuinsButtonCustomEventSetup", menuName = "Data/BattleSceneSetups/Events/ReefRuinsButtonCustomEventSetup", order = 0)]
    public class ReefRuinsButtonCustomEventSetup : ButtonCustomEventSetup
    {
        [Header("Reef Ruins Vessels")]
        [SerializeField] private string[] vesselAnimationNames = new string[0];

        /// <summary>
        /// Plays the opening animation of the vessel that belongs to the pressed button.
        /// </summary>
        public void ChangeSkeletonAnimationVessel(EventButton eventButton)
        {
            int buttonIndex = eventButton.ButtonIndex;
            if (CurrentEventSpritesSkeleton == null || !CurrentEventSpritesSkeleton.SkeletonGraphic || buttonIndex < 0 || buttonIndex >= vesselAnimationNames.Length)
            {
                return;
            }

            CurrentEventSpritesSkeleton.SkeletonGraphic.AnimationState.SetAnimation(0, vesselAnimationNames[buttonIndex], false);
        }

        /// <summary>
        /// The plain pressed description of the button, shown again when the panel comes back after
        /// the reward.
        /// </summary>
        public string GetBaseButtonPressedEventDescription(int buttonIndex)
        {
            return base.GetButtonPressedEventDescription(buttonIndex);
        }
    }
}
