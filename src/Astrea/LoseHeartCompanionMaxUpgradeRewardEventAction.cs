/*
 * Reward action that requests a fade of the events panel. While the panel is faded, it grants the
 * inherited clearing reward and clears the panel. On the return from the fade, the panel is
 * refreshed as if button 0 had been pressed.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = nameof(LoseHeartCompanionMaxUpgradeRewardEventAction), menuName = "Data/BattleSceneSetups/Events/EventActions/LoseHeartCompanionMaxUpgradeRewardEventAction")]
    public class LoseHeartCompanionMaxUpgradeRewardEventAction : RewardEventAction
    {
        [Header("Clearing Reward")]
        [SerializeField] private PlayerData playerData;
        [SerializeField] private CurrentCompanions currentCompanions;
        [SerializeField] private GalreNia.Events.BoolActionEvent OnFadeEventsPanelWithActionIgnoreDisableRewardsAnimation;

        public override void ExecuteAction(EventButton eventButton)
        {
            EventsPanel eventsPanel = eventButton.EventsPanel;
            // The return callback is registered before the fade event is raised.
            eventsPanel.SetComingBackFromFadeAction(() =>
            {
                eventsPanel.EventButtonPressedUpdateEventDescriptionAndButtons(0, true, customEventButtonOnUpdate);
            });

            OnFadeEventsPanelWithActionIgnoreDisableRewardsAnimation.Raise(false, () =>
            {
                // The base call also toggles the purple background when that inherited flag is
                // set, and then hands over clearingReward.
                base.ExecuteAction(eventButton);
                eventsPanel.CleanEventDescriptionAndButtons();
            });
        }

        public override bool IsEventButtonEnabled()
        {
            // The button needs at least two hearts (1 is not enough) and at least one active
            // companion.
            return playerData.CurrentPlayerHearts > 1 && currentCompanions.ActiveCompanions.Count > 0;
        }
    }
}
