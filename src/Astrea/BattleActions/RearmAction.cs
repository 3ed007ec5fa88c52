/*
 * Rearms companions. It collects the dice each target companion would roll, re-enables those dice
 * a frame later, and hands them to the reroll action as a reactivation. The area cast waits for
 * the corruption-update delay plus one frame, drops defeated targets, and does nothing if none
 * remain. The single-target cast runs at once. Both paths count toward an achievement that unlocks
 * once the holder's rearmed-and-repaired total reaches the achievement's threshold. Casting
 * requires at least one active companion.
 */
using DG.Tweening;
using GalreNia;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenuAttribute(fileName = "RearmAction", menuName = "Data/Battle/Battle Actions/Hevelius/Rearm Action")]
    public class RearmAction : BattleAction
    {
        [Header("Rearm Assets")]
        [SerializeField] private PlayerDiceHolder playerDiceHolder;
        [SerializeField] private CurrentCompanions currentCompanions;
        [SerializeField] private RerollAction rerollAction;
        [Header("Achievement")]
        [SerializeField] private AchievementData astralTinkererAchievementData;

        public override bool CheckConditionToBeCasted(bool playerHand, DiceOwnerEnum diceOwnerEnum)
        {
            return currentCompanions.ActiveCompanions.Count > 0;
        }

        public override void AreaCastTarget(List<GameObject> targets, GameObject source)
        {
            // Interaction is locked only outside the actions queue state, so a cast from the queue
            // leaves the current state alone.
            if (ReferenceSingleton<GameStateManager>.Instance.CurrentState != ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState)
            {
                ReferenceSingleton<GameStateManager>.Instance.SetNoInteractionState();
            }

            InvokeAlternatives.InvokeAfterMultipleFrames(ReferenceSingleton<CoroutineHandler>.Instance, ReferenceSingleton<BattleHandler>.Instance.FramesToWaitToUpdateCorruption + 1, delegate
            {
                // Targets are filtered after the delay, so companions defeated in the meantime are
                // skipped. This removes entries from the caller's list itself.
                targets.RemoveAll(obj => obj.GetComponent<CorruptionStats>().IsDefeated());
                if (targets.Count > 0)
                {
                    // The achievement counter rises once per area cast, not once per target. For
                    // example, three surviving targets add 1.
                    CheckAstralTinkererAchievement();
                    List<DiceInstance> diceInstances = new List<DiceInstance>();

                    for (int i = 0; i < targets.Count; i++)
                    {
                        CompanionAbility companionAbility = targets[i].GetComponent<CompanionAbility>();

                        // Dice from every surviving target are merged into one list, so the reroll
                        // action receives a single batch.
                        diceInstances.AddRange(SetupDiceInstances(companionAbility));

                        SpawnVFX(GetVFXOwnerPosition(targets[i]), 4f);
                    }

                    if (IsVFXEnabled())
                    {
                        PlaySFX();
                    }

                    // One reroll call covers all targets, with the REACTIVATE roll type.
                    rerollAction.ExternalCast(diceInstances, RollDiceActionType.REACTIVATE, source);
                }
            });
        }

        private void CheckAstralTinkererAchievement()
        {
            // This increments the rearmed count, but the combined rearmed-and-repaired amount is
            // compared with the threshold. The check runs again on every later cast once the
            // threshold has been met.
            playerDiceHolder.RearmedSentinelAmount++;
            if (playerDiceHolder.RearmedAndRepairedSentinelAmount >= astralTinkererAchievementData.AchievementVariableAmount)
            {
                astralTinkererAchievementData.Unlock(true);
            }
        }

        /// <summary>
        /// The single-target cast has no delay, no defeat filter and no interaction-state change,
        /// unlike the area cast.
        /// </summary>
        public override void CastTarget(GameObject target, GameObject source)
        {
            CheckAstralTinkererAchievement();
            CompanionAbility companionAbility = target.GetComponent<CompanionAbility>();

            List<DiceInstance> diceInstances = SetupDiceInstances(companionAbility);

            if (IsVFXEnabled())
            {
                PlaySFX();
            }

            SpawnVFX(GetVFXOwnerPosition(target), 4f);

            rerollAction.ExternalCast(diceInstances, RollDiceActionType.REACTIVATE, source);
        }

        private List<DiceInstance> SetupDiceInstances(CompanionAbility companionAbility)
        {
            List<DiceInstance> diceInstances = companionAbility.GetDiceInstancesToRoll(false);

            // The list is returned and passed to ExternalCast straight away, while re-enabling the
            // dice is deferred one frame, so it runs after the reroll call has been made.
            InvokeAlternatives.InvokeAfterFrame(ReferenceSingleton<CoroutineHandler>.Instance, delegate
            {
                EnableDiceInstances(diceInstances);
            });

            return diceInstances;
        }

        private void EnableDiceInstances(List<DiceInstance> diceInstances)
        {
            for (int i = 0; i < diceInstances.Count; i++)
            {
                // Each die's movement coroutines are stopped, and its discarding flag and trail
                // are cleared before it is marked as an enabled companion die again.
                diceInstances[i].DiceMovement.StopAllCoroutines();
                diceInstances[i].Discarding = false;
                diceInstances[i].KillTrail();
                diceInstances[i].ToggleActionEnabled(true);
                diceInstances[i].ToggleCompanionDice(true);
            }
        }
    }
}
