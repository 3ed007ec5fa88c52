/*
 * Configures an event button whose Spine skeleton idles with an animation chosen by the current
 * character, and whose pressed-button text wraps the base description inside a localized template.
 */
using TMPro;
using UnityEngine.Localization.SmartFormat;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "AltarOfFractalsButtonCustomEventSetup", menuName = "Data/BattleSceneSetups/Events/AltarOfFractalsButtonCustomEventSetup", order = 0)]
    public class AltarOfFractalsButtonCustomEventSetup : ButtonCustomEventSetup
    {
        private const string altarOfFractalsDiceDuplicatedDescriptionID = "AltarOfFractalsDiceDuplicatedDescription";
        [SerializeField] private PlayerData playerData;
        
        protected override void InitializeSpineAnimation(EventSpritesSkeleton eventSpritesSkeleton)
        {
            // The animation name is "Idle" followed by the character name, so each character needs
            // a matching idle animation in the skeleton; it loops on track 0.
            string idleAnimationName = "Idle" + playerData.CurrentCharacter.CharacterName;
            eventSpritesSkeleton.SkeletonGraphic.AnimationState.SetAnimation(0, idleAnimationName, true);
        }

        public override string GetButtonPressedEventDescription(int buttonIndex)
        {
            return Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(altarOfFractalsDiceDuplicatedDescriptionID), base.GetButtonPressedEventDescription(buttonIndex));
        }
    }
}
