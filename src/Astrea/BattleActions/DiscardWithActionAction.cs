/*
 * Discards dice and casts a second battle action scaled by how many were discarded. When nothing
 * was chosen, Cast takes the whole hand. CastAmount raises the discard event with the dice. It
 * then either passes the count to a RandomEnemyLightningAction directly, or activates the omen
 * logic with the count, optionally multiplied by fixedActionAmount. A PurifyAction or
 * RandomEnemyLightningAction second action locks the action queue on selection, unlocks it on
 * cancel, and triggers the possible random purify step after the cast.
 */
using GalreNia;
using NaughtyAttributes;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "DiscardWithActionAction", menuName = "Data/Battle/Battle Actions/Tactical Actions/DiscardWithActionAction")]
    public class DiscardWithActionAction : ChooseDiceAction
    {
        [Header("Discard With Action Action")]
        [SerializeField] protected GalreNia.Events.ListDiceInstanceEvent OnDiscardUsedDicesWithoutExhaust;
        /// <summary>
        /// When set, each discarded die is worth fixedActionAmount instead of one.
        /// </summary>
        [SerializeField] private bool enableFixedActionAmount;

        [ShowIf("enableFixedActionAmount")]
        [SerializeField] private int fixedActionAmount;

        [Header("Second Action")]
        [SerializeField] protected BattleAction battleAction;

        [SerializeField] private bool disableOmenLogic;

        [HideIf("disableOmenLogic")]
        [SerializeField] protected OmenLogic targetToApplyActionLogic;

        [ShowIf("disableOmenLogic")]
        [SerializeField] private BattleAction battleActionForDescription;

        [Header("Description")]
        [SerializeField]
        private bool dontAppendIfYouDoToDescription;

        public int FixedActionAmount => fixedActionAmount;

        public BattleAction BattleAction => battleAction;
        public BattleAction BattleActionForDescription => battleActionForDescription;
        public bool DontAppendIfYouDoToDescription => dontAppendIfYouDoToDescription;

        public override void ActionSelected(int amount)
        {
            base.ActionSelected(amount);

            // Each `as` result is tested through Unity's object truth check, which is true only
            // when battleAction is of that type and not null.
            if (battleAction as PurifyAction || battleAction as RandomEnemyLightningAction)
                ReferenceSingleton<GameStateManager>.Instance.SetActionQueueLock(true);
        }

        public override void ActionCanceled()
        {
            if (battleAction as PurifyAction || battleAction as RandomEnemyLightningAction)
                ReferenceSingleton<GameStateManager>.Instance.SetActionQueueLock(false);
        }

        public override bool CheckConditionToBeCasted(bool playerHand, DiceOwnerEnum diceOwnerEnum)
        {
            // When cast from the player's hand, two dice must be held; otherwise one die is
            // enough.
            if (playerHand)
                return ReferenceSingleton<PlayerDiceManager>.Instance.GetDiceInHandAmount() > 1;

            return ReferenceSingleton<PlayerDiceManager>.Instance.GetDiceInHandAmount() > 0;
        }

        public override void Cast(GameObject source)
        {
            if (diceList.Count == 0) 
            {
                for (int i = 0; i < ReferenceSingleton<PlayerDiceManager>.Instance.GetDiceInHandAmount(); i++)
                {
                    diceList.Add(ReferenceSingleton<PlayerDiceManager>.Instance.GetDiceInstanceFromHand(i));
                }
            }

            // The amount is the die count, so each discarded die counts once before any fixed
            // multiplier.
            CastAmount(diceList.Count, source);
        }

        public override void CastAmount(int amount, GameObject source)
        {
            OnDiscardUsedDicesWithoutExhaust.Raise(diceList);

            // Lightning receives the raw count and fixedActionAmount as separate arguments,
            // whether or not enableFixedActionAmount is set.
            if (battleAction as RandomEnemyLightningAction)
            {
                (battleAction as RandomEnemyLightningAction).CastVariableAndTimesAmount(amount, fixedActionAmount, source);
            }
            else
            {
                // Example: 3 discarded dice with fixedActionAmount 2 give 6; with the flag off,
                // the amount stays 3.
                int finalAmount = amount;

                if (enableFixedActionAmount)
                    finalAmount *= fixedActionAmount;

                targetToApplyActionLogic.ActivateOmen(battleAction, finalAmount, null, source);
            }

            if (battleAction as PurifyAction || battleAction as RandomEnemyLightningAction)
                CastWithPossibleRandomPurifyAsSecondAction();
        }
    }
}
