/*
 * Skip button for an event. It turns on the button's purple transition background and sets the
 * end-of-battle state to skip delays. After delayToGoToMap seconds, it passes a null clearing
 * reward to the map handler.
 */
using GalreNia;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = nameof(SkipEventAction), menuName = "Data/BattleSceneSetups/Events/EventActions/SkipEventAction")]
    public class SkipEventAction : EventAction
    {
        [SerializeField] private MapHandler mapHandler;
        [SerializeField] private float delayToGoToMap = .25f;

        private const string leaveEventID = "LeaveEvent";

        public override void ExecuteAction(EventButton eventButton)
        {
            eventButton.ToggleBackgroundPurpleForTransitionIgnoreParentGroups(true);
            ReferenceSingleton<GameStateManager>.Instance.EndOfBattleState.GoToMapCoroutineWithoutDelays = true;
            ReferenceSingleton<CoroutineHandler>.Instance.Invoke(delayToGoToMap, () =>
            {
                mapHandler.SetClearingReward(null, true);
            });
        }

        public override string GetEventButtonResultText(string resultTextID)
        {
            // The text comes from the fixed LeaveEvent key, and resultTextID is ignored.
            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(leaveEventID);
        }
    }
}
