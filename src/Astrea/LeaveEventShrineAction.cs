/*
 * Leave button for a shrine event. It sets the end-of-battle state to skip its delays, then after
 * delayToGoToMap seconds passes a null clearing reward to the map handler.
 */
using GalreNia;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = nameof(LeaveEventShrineAction), menuName = "Data/BattleSceneSetups/Events/EventActions/LeaveEventShrineAction")]
    public class LeaveEventShrineAction : EventAction
    {
        [SerializeField] private MapHandler mapHandler;
        [SerializeField] private float delayToGoToMap = .25f;

        private const string leaveID = "Leave";

        public override void ExecuteAction(EventButton eventButton)
        {
            // The flag is set right away, and the null reward is handed over only later through
            // the delayed call.
            ReferenceSingleton<GameStateManager>.Instance.EndOfBattleState.GoToMapCoroutineWithoutDelays = true;
            ReferenceSingleton<CoroutineHandler>.Instance.Invoke(delayToGoToMap, () =>
            {
                mapHandler.SetClearingReward(null, true);
            });
        }

        public override string GetEventButtonResultText(string resultTextID)
        {
            // The label comes from the fixed Leave key, and resultTextID is ignored.
            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(leaveID);
        }
    }
}
