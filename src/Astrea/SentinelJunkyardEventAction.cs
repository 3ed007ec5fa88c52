/*
 * Companion-discard event split across two assets of this class, with firstClick choosing the
 * branch. The first-click asset removes every active companion and picks a clearing reward by
 * companion count. It stores that reward with the map handler and records on the linked
 * second-click asset how many epic dice were earned. The second-click asset uses that runtime-only
 * count for its result text. When pressed, it cleans the panel and sends the game to the
 * end-of-battle state so the map follows without delays.
 */
using GalreNia;
using GalreNia.Events;
using GalreNia.Variables;
using NaughtyAttributes;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = nameof(SentinelJunkyardEventAction), menuName = "Data/BattleSceneSetups/Events/EventActions/SentinelJunkyardEventAction")]
    public class SentinelJunkyardEventAction : EventAction
    {
        [Header("Sentinel Junkyard")]
        [SerializeField] private MapHandler mapHandler;
        /// <summary>
        /// Chooses which half of the flow this asset runs, and ShowIf/HideIf show only that half's
        /// fields in the inspector.
        /// </summary>
        [SerializeField] private bool firstClick;
        [SerializeField, ShowIf("firstClick")] private ClearingReward oneEpicClearingReward;
        [SerializeField, ShowIf("firstClick")] private ClearingReward twoEpicsClearingReward;
        [SerializeField, ShowIf("firstClick")] private GameObjectReference companionPanelGameObjectReference;
        [SerializeField, ShowIf("firstClick")] private CurrentCompanions currentCompanions;
        [SerializeField, ShowIf("firstClick")] private int epicDiePerSentinelAmount;
        [SerializeField, ShowIf("firstClick")] protected BoolActionEvent OnFadeEventsPanelWithAction;
        [SerializeField, ShowIf("firstClick")] private VoidEvent OnAfterRewardFadeInCanvasAndUpdateEventsPanel;
        [SerializeField, ShowIf("firstClick")] private SentinelJunkyardEventAction sentinelJunkyardSecondClickEventAction;
        [SerializeField, HideIf("firstClick")] private GainMultipleEpicDieRewardEventAction gainMultipleEpicDieRewardEventAction;
        [SerializeField, HideIf("firstClick")] private DiceReward epicDieReward;
        /// <summary>
        /// Set by the first-click asset through SetSentinelDiscardedAmount. It is not saved with
        /// the asset, so it starts at zero.
        /// </summary>
        [NonSerialized] private int sentinelDiscardedAmount;

        public override void ExecuteAction(EventButton eventButton)
        {
            EventsPanel eventsPanel = eventButton.EventsPanel;
            if (firstClick)
            {
                ClearingReward clearingReward;
                // Exactly one companion selects the one-epic reward. Any other count selects the
                // two-epic reward, and a count of zero is blocked by IsEventButtonEnabled.
                if (currentCompanions.ActiveCompanions.Count == 1)
                    clearingReward = oneEpicClearingReward;
                else
                    clearingReward = twoEpicsClearingReward;

                // Passes false as the second argument, where the other actions in this group pass
                // true.
                mapHandler.SetClearingReward(clearingReward, false);
                eventsPanel.SetComingBackFromFadeAction(() =>
                {
                    eventsPanel.EventButtonPressedUpdateEventDescriptionAndButtons(0, true, customEventButtonOnUpdate);
                });

                // While faded, the companions are discarded, the text and buttons are emptied, and
                // all buttons are stored. The callback registered above then refreshes the panel
                // as if button 0 had been pressed.
                OnFadeEventsPanelWithAction.Raise(false, () =>
                {
                    SentinelRecyclerEvent();

                    eventsPanel.SetEventTextEmpty();
                    eventsPanel.SetButtonTextsToEmptyAndAlphaCanvasGroupToZero();
                    eventsPanel.StoreAllButtons();
                });
            }
            else
            {
                // No reward is set here, because the first click already handed it to the map
                // handler. This path only cleans the panel and moves to the end-of-battle state
                // with delays skipped.
                eventsPanel.CleanEventDescriptionAndButtonsWithFade();
                ReferenceSingleton<GameStateManager>.Instance.SetEndOfBattleStateWithQueueLockFalse();
                ReferenceSingleton<GameStateManager>.Instance.EndOfBattleState.GoToMapCoroutineWithoutDelays = true;

                eventsPanel.StoreWhenEnteredMap();
            }
        }

        public override bool IsEventButtonEnabled()
        {
            // The second-click button is always enabled, while the first-click button needs at
            // least one active companion.
            return firstClick == false || currentCompanions.ActiveCompanions.Count > 0;
        }

        public override string GetEventButtonResultText(string resultTextID)
        {
            if (firstClick)
                return Smart.Format(GetLocalizedString(resultTextID), epicDiePerSentinelAmount);
            else
            {
                // A count of 1 shows the single die reward's name. Any other count, including zero
                // if no first click ran, is formatted by the multi-die action.
                if (sentinelDiscardedAmount == 1)
                    return epicDieReward.GetRewardName();
                else
                    return gainMultipleEpicDieRewardEventAction.GetEventButtonResultText(sentinelDiscardedAmount);
            }
        }

        public void SentinelRecyclerEvent()
        {
            List<GameObject> decayedCompanions = new List<GameObject>();
            // The loop walks backwards so that removing the current item leaves the lower indices
            // in place. As a result, the discarded list holds the companions in reverse order.
            for (int i = currentCompanions.ActiveCompanions.Count - 1; i >= 0; i--)
            {
                GameObject companion = currentCompanions.ActiveCompanions[i];
                decayedCompanions.Add(companion);
                currentCompanions.ActiveCompanions.Remove(companion);
            }

            // Example: two companions with epicDiePerSentinelAmount 2 give the second-click asset
            // a count of 4.
            sentinelJunkyardSecondClickEventAction.SetSentinelDiscardedAmount(decayedCompanions.Count * epicDiePerSentinelAmount);
            // RuntimeCompanions is cleared immediately, while the panel removal animations run
            // later in the coroutine.
            currentCompanions.RuntimeCompanions.Clear();
            ReferenceSingleton<CoroutineHandler>.Instance.Run(OnDiscardAllCompanionsCoroutine(decayedCompanions));
        }

        public IEnumerator OnDiscardAllCompanionsCoroutine(List<GameObject> decayedCompanions)
        {
            // Waits 0.3 seconds of scaled time before starting the removal animations.
            yield return new WaitForSeconds(0.3f);

            // The list is copied and the caller's list is cleared, so the loop uses its own copy.
            List<GameObject> decayedCompanionsDup = decayedCompanions.Duplicate();
            decayedCompanions.Clear();

            CompanionPanel companionPanel = companionPanelGameObjectReference.value.GetComponent<CompanionPanel>();
            for (int i = 0; i < decayedCompanionsDup.Count; i++)
            {
                // Only the last removal animation receives a callback, which raises the
                // after-reward event. An empty list animates nothing and raises no event.
                if (i == decayedCompanionsDup.Count - 1)
                {
                    companionPanel.RemoveCompanionAnimation(decayedCompanionsDup[i], () =>
                    {
                        OnAfterRewardFadeInCanvasAndUpdateEventsPanel.Raise();
                    });
                }
                else
                {
                    companionPanel.RemoveCompanionAnimation(decayedCompanionsDup[i]);
                }
            }
        }

        /// <summary>
        /// The first-click asset calls this on the second-click asset, and the value is the total
        /// dice count rather than the companion count.
        /// </summary>
        public void SetSentinelDiscardedAmount(int sentinelDiscardedAmount)
        {
            this.sentinelDiscardedAmount = sentinelDiscardedAmount;
        }
    }
}
