/*
 * Sets up a button event when its scene starts. SetupScene puts the game in the reward state,
 * makes sure an events panel exists, and passes this setup to the panel. The setup then supplies
 * the event's localized title, description, button data and per-button pressed text.
 * InitializeEventSpritesSkeleton keeps the event picture and starts its idle loop, and subclasses
 * can override how that animation begins.
 */
using GalreNia.Variables;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// An event shown in the events panel as a title, a description and a set of choice buttons.
    /// Shrines use the same button data through their prop.
    /// </summary>
    [CreateAssetMenu(fileName = "ButtonCustomEventSetup", menuName = "Data/BattleSceneSetups/Events/ButtonCustomEventSetup", order = 0)]
    public class ButtonCustomEventSetup : CustomEventSetup
    {
        [Header("Event")]
        [SerializeField] private string eventTitleID;
        [SerializeField] private string eventDescriptionID;
        [SerializeField] private EventButtonData[] eventButtonDatas = new EventButtonData[0];

        [Header("Event Picture")]
        [SerializeField] private string idleAnimationName = "Idle";

        [Header("Events Panel")]
        [SerializeField] private GameObject eventsPanelPrefab;
        /// <summary>
        /// A shared variable asset; its value holds the panel instance between setups, and null
        /// means no panel has been made yet.
        /// </summary>
        [SerializeField] private GameObjectReference eventsPanelReference;
        [SerializeField] private CameraReference mainCameraReference;

        /// <summary>
        /// Null until InitializeEventSpritesSkeleton runs, so subclasses that read it before then
        /// get null.
        /// </summary>
        private EventSpritesSkeleton currentEventSpritesSkeleton;

        protected EventSpritesSkeleton CurrentEventSpritesSkeleton => currentEventSpritesSkeleton;

        public override void SetupScene()
        {
            base.SetupScene();

            // The choices are made in the reward state, like the other reward screens.
            ReferenceSingleton<GameStateManager>.Instance.SetPlayerRewardStateState();

            // The panel is created once and stays referenced for reuse.
            if (eventsPanelReference.value == null)
            {
                eventsPanelReference.value = Instantiate(eventsPanelPrefab);
                // The camera is assigned only when the panel is created; a reused panel keeps the
                // camera it was given then.
                eventsPanelReference.value.GetComponent<Canvas>().worldCamera = mainCameraReference.value;
            }

            // Runs on every setup, whether the panel is new or reused, so the panel always shows
            // this event's data.
            eventsPanelReference.value.GetComponent<EventsPanel>().InitializeButtonCustomEventSetup(this);
        }

        public EventButtonData[] GetEventButtonDatas()
        {
            return eventButtonDatas;
        }

        public string GetEventTitle()
        {
            return GetLocalizedStringOrEmpty(eventTitleID);
        }

        public string GetEventDescription()
        {
            return GetLocalizedStringOrEmpty(eventDescriptionID);
        }

        public void InitializeEventSpritesSkeleton(EventSpritesSkeleton eventSpritesSkeleton)
        {
            currentEventSpritesSkeleton = eventSpritesSkeleton;
            InitializeSpineAnimation(eventSpritesSkeleton);
        }

        protected virtual void InitializeSpineAnimation(EventSpritesSkeleton eventSpritesSkeleton)
        {
            // Without a SkeletonGraphic or with an empty idle name the picture is left unanimated;
            // otherwise the idle loops on track 0.
            if (eventSpritesSkeleton.SkeletonGraphic && !string.IsNullOrEmpty(idleAnimationName))
            {
                eventSpritesSkeleton.SkeletonGraphic.AnimationState.SetAnimation(0, idleAnimationName, true);
            }
        }

        /// <summary>
        /// The description shown once the button at buttonIndex was pressed.
        /// </summary>
        public virtual string GetButtonPressedEventDescription(int buttonIndex)
        {
            // For example, index 3 with three buttons returns an empty string instead of throwing.
            if (buttonIndex < 0 || buttonIndex >= eventButtonDatas.Length)
            {
                return "";
            }

            return GetLocalizedStringOrEmpty(eventButtonDatas[buttonIndex].ButtonPressedDescriptionID);
        }

        protected string GetLocalizedStringOrEmpty(string ID)
        {
            // A null or empty ID returns an empty string without asking the LocalizationManager,
            // so an event may leave its title or description blank.
            if (string.IsNullOrEmpty(ID))
            {
                return "";
            }

            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(ID);
        }
    }
}
