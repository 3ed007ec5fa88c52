/*
 * Omen that queues a counterattack coroutine when it fires on a corrupted enemy. The coroutine
 * waits for corruption to update. If the enemy is still standing, it plays the enemy's attack
 * animation and then runs the configured corrupted-lightning cast against the player. The
 * description joins the on-corrupt-enemy chant with the battle action's own description,
 * lowercased at the start.
 */
using Astrea.BattleActions;
using Astrea.Settings;
using GalreNia.Data.Core;
using System.Collections;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenuAttribute(fileName = "DisruptiveKnuckles OmenData", menuName = "Data/Battle/Omens System/Omen Data/Hevelius/DisruptiveKnucklesOmenData")]
    public class DisruptiveKnucklesOmenData : OnPlayerCorruptEnemyOmenData
    {
        public override void ActivateOmen(GameObject target = null)
        {
            // The coroutine goes into the action queue ahead of the main action instead of running
            // at once; target must be an enemy object, since the coroutine reads its components.
            ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueBeforeMainActionAction(EnemyAnimationCoroutine(target));
        }

        private IEnumerator EnemyAnimationCoroutine(GameObject target)
        {
            // Waits one frame more than the battle handler's corruption-update delay, so the
            // IsDefeated check below sees the corruption just applied.
            for (int i = 0; i < ReferenceSingleton<BattleHandler>.Instance.FramesToWaitToUpdateCorruption + 1; i++)
            {
                yield return new WaitForEndOfFrame();
            }

            bool enemyCollapsed = target.GetComponent<CorruptedAnimalCorruptionStats>().IsDefeated();


            if (!enemyCollapsed)
            {

                // If the enemy's animation data has CollapsedAstrea set, the coroutine ends here
                // without any attack.
                if (target.GetComponent<CorruptedAnimalSpriteControl>().CorruptedAnimalData.AnimationData.CollapsedAstrea)
                {
                    yield break;
                }

                yield return new WaitForSeconds(0.7f);


                var targetCorruptedAnimalSpriteControl = target.GetComponent<CorruptedAnimalSpriteControl>();
                yield return ReferenceSingleton<GalreNia.CoroutineHandler>.Instance.Run(targetCorruptedAnimalSpriteControl.PlayAttackAnimation(AnimationType.Attack, null, false));

                // BattleAction is used as a CorruptedLightningAction. The cast is given the player
                // object, ActionValue, the action's modified corrupt-purify amount and the enemy.
                var corruptedLightningAction = BattleAction as CorruptedLightningAction;

                yield return ReferenceSingleton<GalreNia.CoroutineHandler>.Instance.Run(corruptedLightningAction.SingleTargetCast(ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject,
                    ActionValue, corruptedLightningAction.CorruptPurifyAmountWithModifier, target));
            }


        }



        public override string OmenConvertedDescription()
        {
            return GetOnCorruptEnemyDescription()
                + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace()
                + Smart.Format(GetOmenRawLocalizedDescription(),
                BattleAction.GetActionDescription(ActionValue).LowercaseFirst());
        }
    }
}
