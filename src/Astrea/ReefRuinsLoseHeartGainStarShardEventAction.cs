/*
 * Two-stage reward action, and the firstClick flag on each asset chooses the stage. The
 * first-click asset changes the vessel animation and advances the panel for the pressed button
 * without granting anything. The other asset fades the panel, grants the inherited clearing reward
 * while faded, and on return shows the setup's base description for that button index. Both stages
 * need more than one heart.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = nameof(ReefRuinsLoseHeartGainStarShardEventAction), menuName = "Data/BattleSceneSetups/Events/EventActions/ReefRuinsLoseHeartGainStarShardEventAction")]
    public class ReefRuinsLoseHeartGainStarShardEventAction : RewardEventAction
    {
        [Header("Clearing Reward")]
        [SerializeField] private PlayerData playerData;

        [Header("Catacomb Treasures Lose Heart")]
        [SerializeField] private ReefRuinsButtonCustomEventSetup reefRuinsButtonCustomEventSetup;
        [SerializeField] private GalreNia.Events.BoolActionEvent OnFadeEventsPanelWithActionIgnoreDisableRewardsAnimation;
        [SerializeField] private bool firstClick;

        public override void ExecuteAction(EventButton eventButton)
        {
            EventsPanel eventsPanel = eventButton.EventsPanel;
            if (firstClick)
            {
                // This path grants no reward. It only changes the animation and updates the
                // description for this button index.
                reefRuinsButtonCustomEventSetup.ChangeSkeletonAnimationVessel(eventButton);
                eventsPanel.EventButtonPressedUpdateEventDescriptionAndButtons(eventButton.ButtonIndex, true, customEventButtonOnUpdate);
            }
            else
            {
                eventsPanel.SetComingBackFromFadeAction(() =>
                {
                    // The fourth argument replaces the default description with the one the setup
                    // stores for this button index.
                    eventsPanel.EventButtonPressedUpdateEventDescriptionAndButtons(eventButton.ButtonIndex, true, customEventButtonOnUpdate, reefRuinsButtonCustomEventSetup.GetBaseButtonPressedEventDescription(eventButton.ButtonIndex));
                });
                OnFadeEventsPanelWithActionIgnoreDisableRewardsAnimation.Raise(false, () =>
                {
                    base.ExecuteAction(eventButton);
                    eventsPanel.CleanEventDescriptionAndButtons();
                });
            }
        }

        public override bool IsEventButtonEnabled()
        {
            return playerData.CurrentPlayerHearts > 1;
        }

        public override string GetEventButtonResultText(string resultTextID)
        {
            // Only the last entry of Rewards is named, while the base class joins all of them.
            string rewardText = clearingReward.Rewards.Last().RewardName;

            if (addDotAtTheEnd)
                rewardText = string.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedDotAtTheEndFormat(), rewardText);

            // The name, optionally passed through the localized dot format, fills the localized
            // string for resultTextID. That string therefore needs a {0} slot.
            return string.Format(GetLocalizedString(resultTextID), rewardText);
        }
    }
}
