using System;
using TMPro;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// The events panel: an event's title, description and choice buttons. Pressing a choice runs
    /// its action; an action that hands out a reward fades the panel out, and when the reward is
    /// done the panel fades back in and runs the action's coming-back step, which shows what the
    /// choice did and the next buttons.
    /// </summary>
    public class EventsPanel : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField] private FadeCanvasGroup fadeCanvasGroup;
        [SerializeField] private TextMeshProUGUI eventTitleText;
        [SerializeField] private TextMeshProUGUI eventDescriptionText;
        [SerializeField] private EventButton[] eventButtons;
        [SerializeField] private CanvasGroup buttonsCanvasGroup;
        [SerializeField] private EventSpritesSkeleton eventSpritesSkeleton;

        [Header("Leave")]
        [SerializeField] private EventButtonData leaveEventButtonData;

        private Action comingBackFromFadeAction;
        private ButtonCustomEventSetup currentButtonCustomEventSetup;

        public EventButton[] EventButtons => eventButtons;

        /// <summary>
        /// Shows an event with its own choices.
        /// </summary>
        public void InitializeButtonCustomEventSetup(ButtonCustomEventSetup buttonCustomEventSetup)
        {
            currentButtonCustomEventSetup = buttonCustomEventSetup;
            comingBackFromFadeAction = null;

            gameObject.SetActive(true);
            eventTitleText.SetText(buttonCustomEventSetup.GetEventTitle());
            eventDescriptionText.SetText(buttonCustomEventSetup.GetEventDescription());

            if (eventSpritesSkeleton)
            {
                buttonCustomEventSetup.InitializeEventSpritesSkeleton(eventSpritesSkeleton);
            }

            ShowButtons(buttonCustomEventSetup.GetEventButtonDatas());

            fadeCanvasGroup.Fade(true);
            InitializeJoystick();
        }

        /// <summary>
        /// Shows a list of rewards to pick one from, under the given title.
        /// </summary>
        public void Initialize(string rewardName, Reward[] rewards)
        {
            currentButtonCustomEventSetup = null;
            comingBackFromFadeAction = null;

            gameObject.SetActive(true);
            eventTitleText.SetText(rewardName);
            eventDescriptionText.SetText("");

            for (int i = 0; i < eventButtons.Length; i++)
            {
                bool active = i < rewards.Length;
                eventButtons[i].gameObject.SetActive(active);
                if (active)
                {
                    eventButtons[i].InitializeReward(this, i, rewards[i]);
                }
            }
            buttonsCanvasGroup.alpha = 1f;

            fadeCanvasGroup.Fade(true);
            InitializeJoystick();
        }

        /// <summary>
        /// A reward that needs a confirm (a forge) leaves the buttons on, so the player can pick
        /// again after backing out; the panel closes once the reward is confirmed.
        /// </summary>
        public void RewardButtonPressed(EventButton eventButton, Reward reward)
        {
            if (reward is ConfirmReward)
            {
                (reward as ConfirmReward).GetReward(() =>
                {
                    CleanEventDescriptionAndButtonsWithFade();
                });
            }
            else
            {
                ToggleAllButtons(false);
                reward.GetReward();
                CleanEventDescriptionAndButtonsWithFade();
            }
        }

        /// <summary>
        /// Shows what the pressed choice did: overrideDescription, or else the setup's description
        /// for that button (a negative index keeps the current text). With updateButtons the
        /// choices are replaced by the given button, or by the leave button when it has no action.
        /// </summary>
        public void EventButtonPressedUpdateEventDescriptionAndButtons(int buttonIndex, bool updateButtons, EventButtonData customEventButtonOnUpdate, string overrideDescription = null)
        {
            gameObject.SetActive(true);

            string description = overrideDescription;
            if (description == null && buttonIndex >= 0 && currentButtonCustomEventSetup != null)
            {
                description = currentButtonCustomEventSetup.GetButtonPressedEventDescription(buttonIndex);
            }

            if (description != null)
            {
                eventDescriptionText.SetText(description);
            }

            if (updateButtons)
            {
                EventButtonData eventButtonData = customEventButtonOnUpdate != null && customEventButtonOnUpdate.EventAction != null
                    ? customEventButtonOnUpdate
                    : leaveEventButtonData;

                ShowButtons(new EventButtonData[] { eventButtonData });
            }

            fadeCanvasGroup.Fade(true);
            InitializeJoystick();
        }

        public void SetComingBackFromFadeAction(Action comingBackFromFadeAction)
        {
            this.comingBackFromFadeAction = comingBackFromFadeAction;
        }

        /// <summary>
        /// Raised when a reward handed out by a choice is done: the panel fades back in and runs
        /// the coming-back step once.
        /// </summary>
        public void OnAfterRewardFadeInCanvasAndUpdateEventsPanel()
        {
            ReferenceSingleton<GameStateManager>.Instance.SetPlayerRewardStateState();

            gameObject.SetActive(true);
            fadeCanvasGroup.Fade(true);

            Action action = comingBackFromFadeAction;
            comingBackFromFadeAction = null;
            action?.Invoke();
        }

        public void OnFadeEventsPanelWithAction(bool fadeIn, Action onComplete)
        {
            fadeCanvasGroup.Fade(fadeIn, onComplete);
        }

        public void CleanEventDescriptionAndButtons(bool cleanEventDescription = true)
        {
            if (cleanEventDescription)
            {
                SetEventTextEmpty();
            }

            SetButtonTextsToEmptyAndAlphaCanvasGroupToZero();
            StoreAllButtons();
        }

        public void CleanEventDescriptionAndButtonsWithFade()
        {
            fadeCanvasGroup.Fade(false, () =>
            {
                CleanEventDescriptionAndButtons();
            });
        }

        public void SetEventTextEmpty()
        {
            eventDescriptionText.SetText("");
        }

        public void SetButtonTextsToEmptyAndAlphaCanvasGroupToZero()
        {
            for (int i = 0; i < eventButtons.Length; i++)
            {
                eventButtons[i].SetTextsEmpty();
            }

            buttonsCanvasGroup.alpha = 0f;
        }

        public void StoreAllButtons()
        {
            for (int i = 0; i < eventButtons.Length; i++)
            {
                eventButtons[i].ToggleBackgroundPurpleForTransitionIgnoreParentGroups(false);
                eventButtons[i].gameObject.SetActive(false);
            }
        }

        public void ToggleAllButtons(bool value)
        {
            for (int i = 0; i < eventButtons.Length; i++)
            {
                eventButtons[i].ToggleButton(value);
            }
        }

        /// <summary>
        /// Raised when the map is entered: the panel empties and hides until the next event.
        /// </summary>
        public void StoreWhenEnteredMap()
        {
            comingBackFromFadeAction = null;
            currentButtonCustomEventSetup = null;

            fadeCanvasGroup.Fade(false, () =>
            {
                CleanEventDescriptionAndButtons();
                eventTitleText.SetText("");
                buttonsCanvasGroup.alpha = 1f;
                gameObject.SetActive(false);
            });
        }

        private void ShowButtons(EventButtonData[] eventButtonDatas)
        {
            for (int i = 0; i < eventButtons.Length; i++)
            {
                bool active = i < eventButtonDatas.Length;
                eventButtons[i].gameObject.SetActive(active);
                if (active)
                {
                    eventButtons[i].Initialize(this, i, eventButtonDatas[i]);
                }
            }

            buttonsCanvasGroup.alpha = 1f;
        }

        private void InitializeJoystick()
        {
            ReferenceSingleton<InputManager>.Instance.InitializeEventJoystickInput(this);
        }
    }
}
