/*
 * Defeats a target outright after a short death animation, queued on the game state manager's
 * actions queue. The coroutine forces the target's sprite into a looping DieIdle animation and
 * waits half a second. It then instantly defeats the target through its corruption stats and
 * spawns the effect at its position.
 */
using System.Collections;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "InstabilityAction", menuName = "Data/Battle/Battle Actions/Enemy/Instability Action")]
    public class InstabilityAction : BattleAction
    {
        public override void CastTarget(GameObject target, GameObject source)
        {
            ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(InstabilityAnimationCoroutine(target));
            ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
        }

        private IEnumerator InstabilityAnimationCoroutine(GameObject target)
        {
            SpriteControl targetSpriteControl = target.GetComponent<SpriteControl>();
            targetSpriteControl.PlayAnimationForced(AnimationType.DieIdle, AnimationChangeType.StayInTheNewAnimationLooping, null);
            yield return new WaitForSeconds(0.5f);
            
            target.GetComponent<CorruptedAnimalCorruptionStats>().InstantlyDefeatEnemy(false);
            SpawnVFX(GetVFXOwnerPosition(target), 5f);
        }
    }
}
