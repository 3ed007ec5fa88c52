using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    /// <summary>
    /// A choice button of the events panel, of a shrine or of a special event. It shows the
    /// choice's text and result line and runs the choice's action, or hands out a reward when the
    /// panel lists rewards.
    /// </summary>
    public class EventButton : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField] private Button button;
        [SerializeField] private TextMeshProUGUI buttonText;
        [SerializeField] private TextMeshProUGUI resultText;
        [SerializeField] private GameObject backgroundPurpleForTransitionIgnoreParentGroups;

        private EventsPanel eventsPanel;
        private ShrineProp shrineProp;
        private EventButtonData eventButtonData;
        private Reward reward;
        private int buttonIndex;

        public EventsPanel EventsPanel => eventsPanel;
        public int ButtonIndex => buttonIndex;
        public bool IsInteractable => button.interactable;

        public void Initialize(EventsPanel eventsPanel, int buttonIndex, EventButtonData eventButtonData)
        {
            this.eventsPanel = eventsPanel;
            shrineProp = null;
            reward = null;
            this.buttonIndex = buttonIndex;
            this.eventButtonData = eventButtonData;

            PopulateEventButtonData();
        }

        /// <summary>
        /// A button listing a reward: its name is the text and pressing it hands the reward out.
        /// </summary>
        public void InitializeReward(EventsPanel eventsPanel, int buttonIndex, Reward reward)
        {
            this.eventsPanel = eventsPanel;
            shrineProp = null;
            eventButtonData = null;
            this.buttonIndex = buttonIndex;
            this.reward = reward;

            ToggleBackgroundPurpleForTransitionIgnoreParentGroups(false);
            buttonText.SetText(reward.GetRewardName());
            if (resultText)
            {
                resultText.SetText("");
            }
            ToggleButton(true);
        }

        public void InitializeShrine(EventButtonData eventButtonData, ShrineProp shrineProp)
        {
            eventsPanel = null;
            reward = null;
            this.shrineProp = shrineProp;
            this.eventButtonData = eventButtonData;
            buttonIndex = Array.IndexOf(shrineProp.EventButtons, this);

            PopulateEventButtonData();
        }

        private void PopulateEventButtonData()
        {
            ToggleBackgroundPurpleForTransitionIgnoreParentGroups(false);

            buttonText.SetText(string.IsNullOrEmpty(eventButtonData.ButtonTextID) ? "" : ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(eventButtonData.ButtonTextID));

            EventAction eventAction = eventButtonData.EventAction;
            if (resultText)
            {
                resultText.SetText(eventAction != null ? eventAction.GetEventButtonResultText(eventButtonData.ResultTextID) : "");
            }

            ToggleButton(eventAction != null && eventAction.IsEventButtonEnabled());
        }

        public void ToggleButton(bool value)
        {
            button.interactable = value;
        }

        /// <summary>
        /// The purple background sits outside the panel's canvas groups, so it stays visible while
        /// the panel fades for a transition.
        /// </summary>
        public void ToggleBackgroundPurpleForTransitionIgnoreParentGroups(bool value)
        {
            if (backgroundPurpleForTransitionIgnoreParentGroups)
            {
                backgroundPurpleForTransitionIgnoreParentGroups.SetActive(value);
            }
        }

        public void SetTextsEmpty()
        {
            buttonText.SetText("");
            if (resultText)
            {
                resultText.SetText("");
            }
        }

        /// <summary>
        /// The button's onClick. Every sibling button is turned off first, so a second press cannot
        /// run another choice.
        /// </summary>
        public void EventButtonPressed()
        {
            if (!button.interactable)
            {
                return;
            }

            if (reward != null)
            {
                eventsPanel.RewardButtonPressed(this, reward);
                return;
            }

            if (shrineProp)
            {
                shrineProp.EventButtonPressed();
            }
            else if (eventsPanel)
            {
                eventsPanel.ToggleAllButtons(false);
            }

            if (eventButtonData != null && eventButtonData.EventAction != null)
            {
                eventButtonData.EventAction.ExecuteAction(this);
            }
        }
    }
}
