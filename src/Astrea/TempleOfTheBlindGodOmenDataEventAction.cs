/*
 * Omen action for a temple event. Pressing it requests a fade that clears the panel and gives the
 * map handler the clearing reward. On return, it raises the event that hides the false prophecy
 * image, switches to the player-reward state, and shows a fixed pressed description. The result
 * text fills a localized template with either the star-blessing summary or the epic-dice summary.
 */
using GalreNia;
using GalreNia.Events;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = nameof(TempleOfTheBlindGodOmenDataEventAction), menuName = "Data/BattleSceneSetups/Events/EventActions/TempleOfTheBlindGodOmenDataEventAction")]
    public class TempleOfTheBlindGodOmenDataEventAction : OmenDataEventAction
    {
        [Header("Temple Of The Blind God")]
        [SerializeField] private MapHandler mapHandler;
        [SerializeField] private ClearingReward clearingReward;
        [SerializeField] private VoidEvent OnDisableFalseProphecyImage;
        [SerializeField] private bool gainStarBlessing;
        [SerializeField, ShowIf("gainStarBlessing")] private GainMultipleStarBlessingsRewardEventAction gainMultipleStarBlessingsRewardEventAction;
        [SerializeField] private bool gainEpicDice;
        [SerializeField, ShowIf("gainEpicDice")] private GainMultipleEpicDieRewardEventAction gainMultipleEpicDieRewardEventAction;

        private const string templeOfTheBlindGodButtonPressedEventDescriptionID = "TempleOfTheBlindGodButtonPressedEventDescription";
        private const string gainFalseProphecyID = "GainFalseProphecy";

        public override void ExecuteAction(EventButton eventButton)
        {
            EventsPanel eventsPanel = eventButton.EventsPanel;
            // Inside the callback, the image event and the state change come before the panel
            // refresh.
            eventsPanel.SetComingBackFromFadeAction(() =>
            {
                OnDisableFalseProphecyImage.Raise();
                ReferenceSingleton<GameStateManager>.Instance.SetPlayerRewardStateState();
                // Passes -1 and a null custom update instead of a button index, along with an
                // explicit localized description.
                eventsPanel.EventButtonPressedUpdateEventDescriptionAndButtons(-1, true, null, GetLocalizedString(templeOfTheBlindGodButtonPressedEventDescriptionID));
            });

            OnFadeEventsPanelWithAction.Raise(false, () =>
            {
                eventsPanel.CleanEventDescriptionAndButtons(false);
            });

            // Only the star-blessing variant shows the purple background, for 0.5 seconds.
            if (gainStarBlessing)
            {
                eventButton.ToggleBackgroundPurpleForTransitionIgnoreParentGroups(true);
                ReferenceSingleton<CoroutineHandler>.Instance.Invoke(.5f, () =>
                {
                    eventButton.ToggleBackgroundPurpleForTransitionIgnoreParentGroups(false);
                });
            }

            // The reward is handed over in this same call, after the fade has been requested.
            mapHandler.SetClearingReward(clearingReward, true);
        }

        public override string GetEventButtonResultText(string resultTextID)
        {
            string gainFalseProphecyText = GetLocalizedString(gainFalseProphecyID);
            // If both flags are set, gainStarBlessing takes precedence. With neither flag set, the
            // text is empty.
            if (gainStarBlessing)
                return Smart.Format(gainFalseProphecyText, gainMultipleStarBlessingsRewardEventAction.GetEventButtonResultText());
            else if(gainEpicDice)
                return Smart.Format(gainFalseProphecyText, gainMultipleEpicDieRewardEventAction.GetEventButtonResultText());
            else
                return "";
        }

        public override void InitializeActionDescriptionPanel(ActionDescriptionPanel actionDescriptionPanel)
        {
            // Shows the inherited omenData in place of an effect instance.
            actionDescriptionPanel.InitializeOmenInstance(omenData);
        }
    }
}
