/*
 * Copies the first chosen die into a new die that is marked for removal after battle. It spawns
 * the copy through the invoke action, then decreases the player's astrium effect. Casting first
 * requires the astrium threshold of the linked logic asset and enough dice in hand. With VFX on,
 * the chosen die is sent back to hand right away and the copy is built only after vfxDelay
 * seconds. Without VFX, interaction is blocked and everything happens at once.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Astrea.GameElements;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "MagistralReplicationAction", menuName = "Data/Battle/Battle Actions/Orion/MagistralReplication Action")]
    public class MagistralReplicationAction : ChooseDiceAction
    {
        [Header("Action Instance Reference")]
        [SerializeField] private InvokeAction invokeAction;

        [Header("Astrium Requirement")]
        [SerializeField] private BattleActionWithMinimumAstriumAction magistralReplicationLogicAction;

        [Header("Astrium Decrease")]
        [SerializeField] private PlayerEffectsList playerEffectsList;
        /// <summary>
        /// Subtracted from the player's astrium effect after the copy is spawned, independently of
        /// the logic asset's astriumCost.
        /// </summary>
        [SerializeField] private int decreaseAstriumAmount;

        [Header("VFX")]
        [SerializeField] private float vfxDelay;

        public BattleActionWithMinimumAstriumAction MagistralReplicationLogicAction => magistralReplicationLogicAction;
        public PlayerEffectsList PlayerEffectsList => playerEffectsList;
        public int DecreaseAstriumAmount => decreaseAstriumAmount;

        /// <summary>
        /// Passing 0 means a variable-minimum logic asset accepts any amount of 0 or more, while a
        /// fixed one compares against its minimumAstriumAmount.
        /// </summary>
        public override bool CheckConditionToBeCasted(bool playerHand, DiceOwnerEnum diceOwnerEnum)
        {
            var canUseBattleAction = magistralReplicationLogicAction.CheckAstriumAmount(0);

            if (!canUseBattleAction)
                return false;

            // When cast from the player's hand, more than one die must be in hand; otherwise at
            // least one is enough.
            if (playerHand)
                return ReferenceSingleton<PlayerDiceManager>.Instance.GetDiceInHandAmount() > 1;
            else
                return ReferenceSingleton<PlayerDiceManager>.Instance.GetDiceInHandAmount() > 0;
        }

        /// <summary>
        /// The amount is forwarded to Spawn3DDice, not used as an astrium value.
        /// </summary>
        public override void CastAmount(int amount, GameObject source)
        {
            if (IsVFXEnabled())
            {
                ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(VFXCoroutine(amount, source));
                ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
                return;
            }

            ReferenceSingleton<GameStateManager>.Instance.SetNoInteractionState();

            // Only the first chosen die is copied, so diceList must not be empty here; it is
            // returned to hand before the copy is made.
            DiceInstance diceToCopyDiceInstance = diceList.First();
            diceToCopyDiceInstance.SetDiceState(DiceState.ReturningToHandAfterTargetSpace);
            ReferenceSingleton<PlayerDiceManager>.Instance.UpdateDiceInHandPosition();

            // Faces are replaced with fresh instances so that edits to the copy's faces do not
            // touch the original die's faces.
            Dice modifiedDiceScriptableObject = diceToCopyDiceInstance.Dice.InstantiateScriptableObjectTryingToCopyDiceFacesModded();
            modifiedDiceScriptableObject.SetDiceFaces(diceToCopyDiceInstance.Dice.CopyDiceFacesAsNewInstances());

            for (int i = 0; i < modifiedDiceScriptableObject.GetDiceFaces().Length; i++)
            {
                // Each copied face is flagged to keep its changes for this battle only and not
                // beyond it.
                modifiedDiceScriptableObject.GetDiceFaces()[i].KeepChanges = false;
                modifiedDiceScriptableObject.GetDiceFaces()[i].KeepChangesForBattle = true;
            }

            modifiedDiceScriptableObject.RemoveAfterBattle = true;
            invokeAction.Spawn3DDice(modifiedDiceScriptableObject, amount, true);
            ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<PlayerEffects>().DecreaseEffect(playerEffectsList.AstriumEffect, decreaseAstriumAmount);
            CheckCancelAutoOnDiceCastedOnRuneCasted(source);
        }

        private IEnumerator VFXCoroutine(int amount, GameObject source)
        {
            PlaySFX();
            SpawnVFXOnPlayerPosition(4f);

            // The chosen die returns to hand before the delay, so the hand layout updates while
            // the effect is still playing.
            DiceInstance diceToCopyDiceInstance = diceList.First();
            diceToCopyDiceInstance.SetDiceState(DiceState.ReturningToHandAfterTargetSpace);
            ReferenceSingleton<PlayerDiceManager>.Instance.UpdateDiceInHandPosition();

            yield return new WaitForSeconds(vfxDelay);

            Dice modifiedDiceScriptableObject = diceToCopyDiceInstance.Dice.InstantiateScriptableObjectTryingToCopyDiceFacesModded();
            modifiedDiceScriptableObject.SetDiceFaces(diceToCopyDiceInstance.Dice.CopyDiceFacesAsNewInstances());
            DiceFace[] modifiedDiceScriptableObjectDiceFace = modifiedDiceScriptableObject.GetDiceFaces();

            // This path copies each face's current actions and values into its New* fields, while
            // the immediate path sets the KeepChanges flags instead.
            for (int i = 0; i < modifiedDiceScriptableObject.GetDiceFaces().Length; i++)
            {
                modifiedDiceScriptableObjectDiceFace[i].NewBattleAction = modifiedDiceScriptableObject.GetDiceFaces()[i].BattleAction;
                modifiedDiceScriptableObjectDiceFace[i].NewSecondBattleAction = modifiedDiceScriptableObject.GetDiceFaces()[i].SecondBattleAction;
                modifiedDiceScriptableObjectDiceFace[i].NewActionValue = modifiedDiceScriptableObject.GetDiceFaces()[i].ActionValue;
                modifiedDiceScriptableObjectDiceFace[i].NewSecondActionValue = modifiedDiceScriptableObject.GetDiceFaces()[i].SecondActionValue;
            }

            // This path, like the one without VFX, marks the copy for removal after battle and
            // decreases astrium.
            modifiedDiceScriptableObject.RemoveAfterBattle = true;
            invokeAction.Spawn3DDice(modifiedDiceScriptableObject, amount, true);
            ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<PlayerEffects>().DecreaseEffect(playerEffectsList.AstriumEffect, decreaseAstriumAmount);

            CheckCancelAutoOnDiceCastedOnRuneCasted(source);
        }
    }
}
