/*
 * Adds copies of a configured die to the player's dice inventory and plays one receive-die
 * animation per copy. Every cast goes through CastAction, which puts the game state manager into
 * its no-interaction state and starts the animation coroutine on a shared runner. Unless told not
 * to, it then asks to re-enter the choose-action state with a corruption-update wait. The
 * coroutine marks an undiscovered die as discovered, adds the whole amount at once, animates each
 * copy and finally runs an optional callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FMODUnity;
using GalreNia;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "GainDiceAction", menuName = "Data/Battle/Battle Actions/Enemy/Hex Action")]
    public class HexAction : BattleAction
    {
        [Header("Player Dice Pool")]
        [SerializeField] private PlayerDiceInventoryData targetPlayerDicePool;
        [Header("Dice")]
        [SerializeField] private Dice dice;
        [Header("Receive Dice Prefab")]
        [SerializeField] private GameObject receiveDiceAnimationPrefab;
        [Header("Dice Discovered System")]
        [SerializeField] private DicesRewardsListsList dicesRewardsListsList;
        
        /// <summary>
        /// Picks the destination bag given to each receive animation: true means the draw pool,
        /// false means the discard.
        /// </summary>
        [SerializeField] private bool bag = true;
        
        [Header("Description")]
        [SerializeField] private Tag tagHexDie;
        
        [Header("SFX")]
        [SerializeField] private EventReference hexSFX;

        public bool Bag => bag;
        public Tag TagHexDie => tagHexDie;


        public override void Cast(GameObject source)
        {
            CastAction(
                GainDiceAnimationMultipleTimes(amount:1, source, dice));
        }
        
        public override void CastAmount(int amount, GameObject source)
        {
            CastAction(
                GainDiceAnimationMultipleTimes(amount, source, dice));
        }

        /// <summary>
        /// Works like CastAmount, but runs a callback after every copy has animated and can leave
        /// the choose-action state change to the caller.
        /// </summary>
        public void CastAmountAction (int amount, GameObject source, Action afterGainDiceAnimation, bool dontEnterChooseActionState)
        {
            CastAction(
                GainDiceAnimationMultipleTimes(amount, source, dice, afterGainDiceAnimation), dontEnterChooseActionState);
        }
        
        private void CastAction(IEnumerator gainDiceAnimation, bool dontEnterChooseActionState = false)
        {
            ReferenceSingleton<GameStateManager>.Instance.TryEnterNoInteractionState();
            ReferenceSingleton<CoroutineHandler>.Instance.Run(gainDiceAnimation);
            // The choose-action request is made right after the coroutine starts, not after it
            // finishes.
            if (!dontEnterChooseActionState)
            {
                ReferenceSingleton<GameStateManager>.Instance.TryEnterChooseActionState(WaitForFramesType.WaitToUpdateCorruptionFrames);
            }
            
        }

        private IEnumerator GainDiceAnimationMultipleTimes(int amount, GameObject source, Dice diceToGain, Action afterGainDiceAnimation = null)
        {
            // The configured die must be a PlayerDice for the as-cast to yield its compendium
            // state.
            if ((diceToGain as PlayerDice).CompendiumItemState == CompendiumItemState.Undiscovered)
            {
                // the die is still undiscovered, so it gets discovered now
                List<Dice> dices = new List<Dice>();
                dices.Add(diceToGain);
                dicesRewardsListsList.DiceDiscovered(dices, true);
            }
            // The inventory is increased once for the full amount before any animation plays. It
            // uses the field die rather than the parameter, and every call here passes the same
            // die.
            targetPlayerDicePool.IncreaseDiceAmount(dice, amount, false, false);
            for (int i = 0; i < amount; i++)
            {
                GainDiceAnimation(source, diceToGain);
                // For example, amount 3 waits 0.15, 0.15 and then 0.55 seconds, about 0.85 seconds
                // before the callback; amount 0 skips the loop and invokes the callback at once.
                if (i == (amount-1))
                {
                    yield return new WaitForSeconds(0.55f);
                }
                else
                {
                    yield return new WaitForSeconds(0.15f);
                }
            }
            afterGainDiceAnimation?.Invoke();
        }
        
        private void GainDiceAnimation(GameObject source, Dice diceToGain)
        {
            ReferenceSingleton<SFXHandler>.Instance.PlaySFX(hexSFX);
            
            // A null source falls back to the battle handler's player object as the point where
            // the animation starts.
            if(source == null)
            {
                source = ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject;
            }
            
            GameObject poolableReceiveDice = ReferenceSingleton<PoolHandler>.Instance.GetObject(receiveDiceAnimationPrefab.name, 
                source.transform.position);
			ReceiveDiceAnimation receiveDiceAnimation = poolableReceiveDice.GetComponent<ReceiveDiceAnimation>();
			Dice diceCopy = diceToGain.InstantiateScriptableObjectTryingToCopyDiceFacesModded();
			receiveDiceAnimation.Initialize(bag ? BagEnum.DrawPool : BagEnum.Discard, diceCopy, targetPlayerDicePool,1, false, CompendiumItemState.Discovered);
			receiveDiceAnimation.StartAnimation(false);
        }
    }
}
