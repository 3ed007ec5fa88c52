/*
 * Turns each Purify-type face on the dice in hand into its counterpart, then purifies. A face
 * whose action name contains "RandomPurify" becomes purifyActionToChange, and any other name
 * containing "Purify" becomes randomPurifyActionToChange, on both main and second actions. The
 * bonus is counted from RandomPurify faces before the swap. DealPurify then casts
 * secondPurifyAction with the raw amount and fires the bonus through targetToPurifyLogic. With
 * enableVFXDelay the purify runs as a coroutine on the action queue after vfxDelay seconds;
 * otherwise it happens within this call.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using NaughtyAttributes;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "ClarityWhirlwindAction", menuName = "Data/Battle/Battle Actions/Austra/ClarityWhirlwind Action")]
    public class ClarityWhirlwindAction : DiceOnHandBasedPurifyAction
    {
        [Header("Clarity Whirlwind Specifics")]
        [SerializeField] protected PurifyAction secondPurifyAction;
        /// <summary>
        /// Replacement for faces whose action name contains "RandomPurify".
        /// </summary>
        [SerializeField] private PurifyAction purifyActionToChange;
        /// <summary>
        /// Replacement for faces whose name contains "Purify" but not "RandomPurify".
        /// </summary>
        [SerializeField] private PurifyAction randomPurifyActionToChange;
        [Header("VFX")]
        [SerializeField] private bool enableVFXDelay;
        /// <summary>
        /// Seconds VFXAnimation waits between spawning the VFX and dealing purify.
        /// </summary>
        [SerializeField, ShowIf(nameof(enableVFXDelay))] private float vfxDelay;

        public PurifyAction SecondPurifyAction => secondPurifyAction;

        public override void CastTargetAmount(GameObject target, int amount, GameObject source)
        {
            // Appends the current hand to the inherited diceList, which DefaultCast then reads by
            // the same index i it uses for the hand count.
            diceList.AddRange(playerDiceHand);

            DefaultCast(target, amount, source);
        }

        private void DefaultCast(GameObject target, int amount, GameObject source)
        {
            // Computed before the loop swaps faces, so it counts the RandomPurify faces present
            // when casting, not the ones the swap creates.
            int purifyAmount = GetPurifyAmount(amount);

            for (int i = 0; i < playerDiceHand.Count; i++)
            {
                bool somethingChanged = false;
                DiceInstance diceInstance = diceList[i];
                BattleAction a = diceInstance.ActionFace.BattleAction;

                // "RandomPurify" is tested first because that name also contains "Purify"; in the
                // other order every random face would take the plain branch.
                if (a.name.Contains("RandomPurify"))
                {
                    somethingChanged = true;
                    diceInstance.ActionFace.BattleAction = purifyActionToChange;
                    diceInstance.ActionFace.SetActionModifierLock(false);
                    // A former RandomPurify face folds its modified value into its base value,
                    // while a face changed the other way only recomputes its modifier.
                    diceInstance.ActionFace.TurnActionValueIntoModifiedActionValueAndReset();
                }
                else if (a.name.Contains("Purify"))
                {
                    somethingChanged = true;
                    diceInstance.ActionFace.BattleAction = randomPurifyActionToChange;
                    diceInstance.ActionFace.SetActionModifierLock(false);
                    diceInstance.UpdateActionValueModifier();
                }

                // The second action is checked on its own, so a die can change on either face,
                // both, or neither.
                if (diceInstance.ActionFace.EnableSecondAction)
                {
                    BattleAction secondBattleAction = diceInstance.ActionFace.SecondBattleAction;

                    if (secondBattleAction.name.Contains("RandomPurify"))
                    {
                        somethingChanged = true;
                        diceInstance.ActionFace.SecondBattleAction = purifyActionToChange;
                        diceInstance.ActionFace.SetSecondActionModifierLock(false);
                        diceInstance.ActionFace.TurnSecondActionValueIntoModifiedActionValueAndReset();
                    }
                    else if (secondBattleAction.name.Contains("Purify"))
                    {
                        somethingChanged = true;
                        diceInstance.ActionFace.SecondBattleAction = randomPurifyActionToChange;
                        diceInstance.ActionFace.SetSecondActionModifierLock(false);
                        diceInstance.UpdateActionValueModifier();
                    }
                }

                // Only dice that actually changed get the follow VFX, the face refresh and the
                // return animation.
                if (somethingChanged)
                {
                    if (IsThirdVFXEnabled())
                    {
                        GetThirdVFX(4).GetComponent<ParticleFollower>().Initialize(diceInstance);
                    }

                    diceInstance.UpdateDiceFace(true);

                    SetDiceInstanceGoBackToOriginalPositionAnimation(false, i, diceInstance, null, false);
                }
            }

            if (IsVFXEnabled())
            {
                if (enableVFXDelay)
                {
                    // The amounts are passed as arguments, so the coroutine purifies with the
                    // values captured at this point.
                    GameStateManager.Instance.ActionsQueueState.EnqueueAction(VFXAnimation(target, purifyAmount, amount, source));
                    GameStateManager.Instance.SetActionsQueueState();
                }
                else
                {
                    PlaySFX();
                    SpawnVFX(4);
                    DealPurify(target, purifyAmount, amount, source);
                }
            }
            else
            {
                DealPurify(target, purifyAmount, amount, source);
            }

            ResetVariables();
        }

        public override int GetPurifyAmount(int amount)
        {
            int randomPurifiesAmount = 0;

            for (int i = 0; i < playerDiceHand.Count; i++)
            {
                DiceInstance diceInstance = playerDiceHand[i];
                if (diceInstance.ActionFace.BattleAction.name.Contains("RandomPurify"))
                {
                    randomPurifiesAmount++;
                }
                if (diceInstance.ActionFace.EnableSecondAction && diceInstance.ActionFace.SecondBattleAction.name.Contains("RandomPurify"))
                {
                    randomPurifiesAmount++;
                }
            }

            // Example: two dice with a RandomPurify main action and one with a RandomPurify second
            // action make 3 faces; with amount 4 the bonus is 12. No such faces give 0, which
            // skips the bonus omen.
            return randomPurifiesAmount * amount;
        }

        private void DealPurify(GameObject target, int purifyAmount, int normalPurifyAmount, GameObject source)
        {
            // targetToPurifyLogic is cast to BattleActionAreaEnemyOmenLogic here, and its target
            // list is used only to place one VFX per target.
            List<GameObject> targets = (targetToPurifyLogic as BattleActionAreaEnemyOmenLogic).GetTargets();

            for (int i = 0; i < targets.Count; i++)
            {
                SpawnSecondVFX(GetVFXOwnerPosition(targets[i]), 3);
            }

            // The base purify uses the unmodified amount on target, apart from the bonus.
            secondPurifyAction.CastTargetAmount(target, normalPurifyAmount, source);

            if (purifyAmount > 0)
            {
                // The bonus goes through the omen logic with purifyAction, only when at least one
                // RandomPurify face was counted.
                targetToPurifyLogic.ActivateOmen(purifyAction, purifyAmount, null, source);
            }

            CheckCancelAutoOnDiceCastedOnRuneCasted(source);
        }

        private IEnumerator VFXAnimation(GameObject target, int purifyAmount, int normalPurifyAmount, GameObject source)
        {
            SpawnVFX(4);
            PlaySFX();

            // WaitForSeconds waits in scaled game time before the purify lands.
            yield return new WaitForSeconds(vfxDelay);

            DealPurify(target, purifyAmount, normalPurifyAmount, source);
        }
    }
}
