/*
 * Silenced disables all of the player's runes through a queued start-of-turn action.
 */
namespace Astrea
{
    using System.Collections;
    using Astrea.BattleActions;
    using UnityEngine;

    [CreateAssetMenu(fileName = "SilencedEffect", menuName = "Data/Battle/Effects/Enemy/Silenced Effect")]
    public class SilencedEffect : Effect
    {
        [SerializeField] private PlayerCurrentRunes playerCurrentRunes;

        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            // Queued as a start-of-turn action, and then the game is switched to the queue state
            // so the action runs.
            ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueStartOfTurnAction(SilenceCoroutine(effectAmount, effectOwner));
            ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState);
            return effectAmount;
        }

        public IEnumerator SilenceCoroutine(int effectAmount, GameObject effectOwner)
        {
            // The runes are disabled after 0.3 seconds, and the coroutine then waits 0.6 seconds
            // more before it ends.
            yield return new WaitForSeconds(0.3f);
            effectOwner.GetComponent<UnitEffects>().IsEffectActive(this);
            playerCurrentRunes.DisableAllRunes();
            yield return new WaitForSeconds(0.6f);
        }
    }
}
