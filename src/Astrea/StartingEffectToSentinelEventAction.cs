/*
 * Grants a companion starting-effect reward, then requests a fade of the events panel. While the
 * panel is faded, it clears the panel and raises the lab-glow-off event. On return, the panel is
 * refreshed as if button 0 had been pressed. The description panel shows an effect instance that
 * InitializeEffectInstance must supply first.
 */
using GalreNia;
using GalreNia.Events;
using System;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = nameof(StartingEffectToSentinelEventAction), menuName = "Data/BattleSceneSetups/Events/EventActions/StartingEffectToSentinelEventAction")]
    public class StartingEffectToSentinelEventAction : EventAction
    {
        [Header("Clearing Reward")]
        [SerializeField] private CurrentCompanions currentCompanions;
        [SerializeField] private CompanionStartingEffectReward companionStartingEffectReward;
        [SerializeField] protected BoolActionEvent OnFadeEventsPanelWithAction;
        [SerializeField] private VoidEvent OnDisableTinkeringLabGlow;

        /// <summary>
        /// Not serialized, so it stays null until InitializeEffectInstance is called in the current
        /// session.
        /// </summary>
        [NonSerialized] private EffectInstance effectInstance;

        public CompanionStartingEffectReward CompanionStartingEffectReward { get => companionStartingEffectReward; }

        public void InitializeEffectInstance(EffectInstance effectInstance)
        {
            this.effectInstance = effectInstance;
        }


        public override void ExecuteAction(EventButton eventButton)
        {
            // With exactly two active companions, the purple background shows for 0.45 seconds,
            // and other counts leave it alone.
            if (currentCompanions.ActiveCompanions.Count == 2)
            {
                eventButton.ToggleBackgroundPurpleForTransitionIgnoreParentGroups(true);
                ReferenceSingleton<CoroutineHandler>.Instance.Invoke(.45f, () =>
                {
                    eventButton.ToggleBackgroundPurpleForTransitionIgnoreParentGroups(false);
                });
            }

            EventsPanel eventsPanel = eventButton.EventsPanel;
            eventsPanel.SetComingBackFromFadeAction(() =>
            {
                eventsPanel.EventButtonPressedUpdateEventDescriptionAndButtons(0, true, customEventButtonOnUpdate);
            });

            // The reward is granted before the fade is requested, not inside the fade callback.
            companionStartingEffectReward.GetReward();

            OnFadeEventsPanelWithAction.Raise(false, () =>
            {
                eventsPanel.CleanEventDescriptionAndButtons(false);
                OnDisableTinkeringLabGlow.Raise();
            });
        }

        public override bool IsEventButtonEnabled()
        {
            return currentCompanions.ActiveCompanions.Count > 0;
        }

        public override void InitializeActionDescriptionPanel(ActionDescriptionPanel actionDescriptionPanel)
        {
            // Only the stored effect instance is passed, and the second argument is null.
            actionDescriptionPanel.Initialize(effectInstance, null);
        }
    }
}
