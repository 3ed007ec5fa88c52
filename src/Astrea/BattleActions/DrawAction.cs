/*
 * Draws dice into the hand by one of several modes: a random tier from diceSpecificTiers, a single
 * tier, dice named specificDiceName, or a plain draw through drawDicesState. CastAmount takes the
 * count from the caller and returns without drawing when CheckConditionToBeCasted fails. Cast
 * derives the count from the hand limit or an active effect. Both lock the action queue before
 * drawing. The specific-dice paths take from the bag first and top up from the discard, remove one
 * copy per picked die from the matching inventory, and pass the dice to drawDicesState. Mode flags
 * are tested in a fixed order, so the first one set wins.
 */
using System.Collections.Generic;
using Astrea.GameStates;
using NaughtyAttributes;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "Draw", menuName = "Data/Battle/Battle Actions/Tactical Actions/Draw Action")]
    public class DrawAction : BattleAction
    {
        [Header("Action Specifics")]
        [SerializeField] private DrawDicesState drawDicesState;
        [SerializeField] private PlayerDiceInventoryData diceBag;
        [SerializeField] private PlayerDiceInventoryData discard;

        [SerializeField] private bool drawSpecificTier;
        [SerializeField, ShowIf(nameof(drawSpecificTier))] private DiceTier diceSpecificTier;
        [SerializeField] private bool drawSpecificTierRandom;
        /// <summary>
        /// Candidate tiers; a cast shuffles a copy and draws from the first that has a matching die
        /// in bag or discard.
        /// </summary>
        [SerializeField, ShowIf(nameof(drawSpecificTierRandom))] private DiceTier[] diceSpecificTiers;

        [SerializeField] private bool drawSpecificDice;
        [SerializeField, ShowIf(nameof(drawSpecificDice))] private string specificDiceName;

        [SerializeField] private bool drawBasedOnEffect;
        [SerializeField, ShowIf(nameof(drawBasedOnEffect))] private Effect effect;
        /// <summary>
        /// Scales the effect's stack count into a draw count, rounded down.
        /// </summary>
        [SerializeField, ShowIf(nameof(drawBasedOnEffect))] private float drawAmountBasedOnEffectMultiplier;
        /// <summary>
        /// Stacks removed from the effect after Cast computes its draw amount; 0 removes none.
        /// </summary>
        [SerializeField, ShowIf(nameof(drawBasedOnEffect))] private int decreaseEffectAmount;
        [SerializeField, ShowIf(nameof(drawBasedOnEffect))] private int drawBasedOnEffectBaseDrawAmount;
        
        /// <summary>
        /// When set, Cast draws the gap between the hand limit and the dice in hand.
        /// </summary>
        [SerializeField] private bool drawUntilHandIsFull;

        [Header("Spectral Harvester")]
        [SerializeField] private bool spectralHarvesterDraw;

        [Header("Sages Card")]
        [SerializeField] private bool sagesCardDrawDraw;

        [Header("Debug")]
        [SerializeField, NaughtyAttributes.HorizontalLine(2f, color: EColor.Black)] protected bool verbose;
        public DiceTier DiceSpecificTier => diceSpecificTier;
        /// <summary>
        /// The multiplier's inverse rounded up: 0.34 gives 1/0.34 ≈ 2.94, so 3.
        /// </summary>
        public int DrawAmountBasedOnEffectDivider => Mathf.CeilToInt(1 / drawAmountBasedOnEffectMultiplier);
        public int DecreaseEffectAmount => decreaseEffectAmount;
        private PlayerDiceManager playerDiceManager => PlayerDiceManager.Instance;

        public override bool CheckConditionToBeCasted(bool playerHand, DiceOwnerEnum diceOwnerEnum)
        {
            // An effect-based draw that would yield zero dice blocks casting before any pool is
            // checked.
            if (drawBasedOnEffect && GetDrawAmountBasedOnEffect() == 0)
            {
                return false;
            }
            // Random-tier mode can be cast if any listed tier has a die in bag or discard; an
            // empty tier array gives false.
            if (drawSpecificTierRandom)
            {
                for (int i = 0; i < diceSpecificTiers.Length; i++)
                {
                    List<Dice> bagDice = diceBag.GetAllDiceFromSpecificTier(diceSpecificTiers[i]);
                    List<Dice> discardDice = discard.GetAllDiceFromSpecificTier(diceSpecificTiers[i]);
                    if (bagDice.Count > 0 || discardDice.Count > 0)
                    {
                        return true;
                    }
                }
                return false;
            }
            if (drawSpecificTier)
            {
                List<Dice> bagDice = diceBag.GetAllDiceFromSpecificTier(diceSpecificTier);
                List<Dice> discardDice = discard.GetAllDiceFromSpecificTier(diceSpecificTier);
                return bagDice.Count > 0 || discardDice.Count > 0;
            }
            if (drawSpecificDice)
            {
                List<Dice> bagDice = diceBag.GetSpecificDice(specificDiceName);
                List<Dice> discardDice = discard.GetSpecificDice(specificDiceName);
                return bagDice.Count > 0 || discardDice.Count > 0;
            }
            // A plain draw only needs some die in either pool.
            return diceBag.GetDicesAmount() > 0 || discard.GetDicesAmount() > 0;
        }

        public int GetDrawAmountBasedOnEffect()
        {
            // Stack count times the multiplier, floored, plus the base: 5 stacks at 0.5 with base
            // 1 give floor(2.5) + 1 = 3.
            return Mathf.FloorToInt(ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<UnitEffects>().IsEffectActiveGetAmount(effect, false) * drawAmountBasedOnEffectMultiplier) + drawBasedOnEffectBaseDrawAmount;
        }

        public override void CastAmount(int amount, GameObject source)
        {
            // The lock is taken only when there is something to draw; otherwise the method returns
            // with nothing changed.
            if (CheckConditionToBeCasted(false, DiceOwnerEnum.PLAYER))
            {
                GameStateManager.Instance.SetActionQueueLock(true);
            }
            else
            {
                return;
            }
            
            if (drawSpecificTierRandom)
            {
                // Shuffling a copy leaves the serialized array order untouched and gives each cast
                // a random tier order.
                List<DiceTier> tiers = diceSpecificTiers.DuplicateAsList();
                tiers.Shuffle(true);
                for (int i = 0; i < tiers.Count; i++)
                {
                    List<Dice> bagDice = diceBag.GetAllDiceFromSpecificTier(tiers[i]);
                    List<Dice> discardDice = discard.GetAllDiceFromSpecificTier(tiers[i]);
                    // Tiers with no die in either pool are skipped; the first with any is drawn
                    // and the loop stops.
                    if (bagDice.Count > 0 || discardDice.Count > 0)
                    {
                        DrawSpecificDiceTier(amount, tiers[i]);
                        break;
                    }
                }
            }
            else if (drawSpecificTier)
            {
                DrawSpecificDiceTier(amount, diceSpecificTier);
            }
            else if (drawSpecificDice)
            {
                DrawSpecificDice(amount);
            }
            else
            {
                drawDicesState.DrawActionCast(amount, spectralHarvesterDraw);
            }

            DebugExtensions.DebugLogIfVerbose($"DRAW ACTION: Drawing {amount.ToString()} dice", verbose);
        }

        /// <summary>
        /// Cast does not call CheckConditionToBeCasted; drawAmount stays 0 unless
        /// drawUntilHandIsFull or drawBasedOnEffect is set.
        /// </summary>
        public override void Cast(GameObject source)
        {
            int drawAmount = 0;

            if (drawUntilHandIsFull)
            {
                // Example: a hand limit of 7 with 4 dice in hand draws 3.
                drawAmount = playerDiceManager.HandLimit - playerDiceManager.GetDiceInHandAmount();
            }
            else if (drawBasedOnEffect)
            {
                // The amount is read before the stacks are decreased below, so the draw uses the
                // stacks present at cast time.
                drawAmount = GetDrawAmountBasedOnEffect();

                if (decreaseEffectAmount > 0)
                {
                    ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<UnitEffects>().IsEffectActiveAndDecreaseEffect(effect, decreaseEffectAmount, true, true);
                }
            }

            // Locked unconditionally here, unlike CastAmount.
            GameStateManager.Instance.SetActionQueueLock(true);

            if (drawSpecificTierRandom)
            {
                List<DiceTier> tiers = diceSpecificTiers.DuplicateAsList();
                tiers.Shuffle(true);
                for (int i = 0; i < tiers.Count; i++)
                {
                    List<Dice> bagDice = diceBag.GetAllDiceFromSpecificTier(tiers[i]);
                    List<Dice> discardDice = discard.GetAllDiceFromSpecificTier(tiers[i]);
                    if (bagDice.Count > 0 || discardDice.Count > 0)
                    {
                        DrawSpecificDiceTier(drawAmount, tiers[i]);
                        break;
                    }
                }
            }
            else if (drawSpecificTier)
            {
                DrawSpecificDiceTier(drawAmount, diceSpecificTier);
            }
            else if (drawSpecificDice)
            {
                DrawSpecificDice(drawAmount);
            }
            else
            {
                // Unlike CastAmount, the spectral harvester flag is not passed here.
                drawDicesState.DrawActionCast(drawAmount, false);
            }

            DebugExtensions.DebugLogIfVerbose($"DRAW ACTION: Drawing {drawAmount.ToString()} dice", verbose);
        }

        private void DrawSpecificDiceTier(int amount, DiceTier diceTier)
        {
            DrawSpecificDice(amount, diceBag.GetAllDiceFromSpecificTier(diceTier), discard.GetAllDiceFromSpecificTier(diceTier));
        }

        private void DrawSpecificDice(int amount)
        {
            DrawSpecificDice(amount, diceBag.GetSpecificDice(specificDiceName), discard.GetSpecificDice(specificDiceName));
        }

        /// <summary>
        /// Bag first, then discard. With enough bag matches only the bag is used. With too few, all
        /// bag matches are taken plus discard matches to cover the rest, limited to what the
        /// discard holds. With no bag matches the discard alone supplies up to amount. Example:
        /// amount 4, 1 bag match and 2 discard matches leave 3 needed but only 2 available, so 3
        /// dice are drawn.
        /// </summary>
        private void DrawSpecificDice(int amount, List<Dice> diceBagDice, List<Dice> discardDice)
        {
            List<Dice> diceFromDrawPool = diceBagDice;
            
            if (diceFromDrawPool.Count > 0)
            {
                //if amount is not larger than the amount of dice in the draw pool, draw from draw pool
                if (diceFromDrawPool.Count >= amount)
                    {
                        DrawSpecificDiceFromDrawPool(diceFromDrawPool, amount);
                        return;
                    }
                    else
                    {
                        List<Dice> diceFromDiscard = discardDice;
                        if (diceFromDiscard.Count > 0)
                        {
                            
                                int diceToPickFromDiscardAmount = amount - diceFromDrawPool.Count;

                                if (diceFromDiscard.Count >= diceToPickFromDiscardAmount)
                                {
                                    DrawSpecificDiceFromBothPools(diceFromDrawPool, diceFromDiscard, diceToPickFromDiscardAmount);
                                    return;
                                }
                                else
                                {
                                    diceToPickFromDiscardAmount = diceFromDiscard.Count;
                                    DrawSpecificDiceFromBothPools(diceFromDrawPool, diceFromDiscard, diceToPickFromDiscardAmount);
                                    return;
                                }
                        }
                        else
                        {
                            // No discard matches, so the draw shrinks to the bag matches on hand.
                            amount = diceFromDrawPool.Count;
                            DrawSpecificDiceFromDrawPool(diceFromDrawPool, amount);
                            return;
                        }
                    }
            }
            else
            {
                List<Dice> diceFromDiscard = discardDice;
                if (diceFromDiscard.Count > 0)
                {
                    if (diceFromDiscard.Count >= amount)
                    {
                        DrawSpecificDiceFromDiscard(diceFromDiscard, amount);
                        return;
                    }
                    else
                    {
                        amount = diceFromDiscard.Count;
                        DrawSpecificDiceFromDiscard(diceFromDiscard, amount);
                        return;
                    }
                }
                else
                {
                    // Nothing matches in either pool: the caller's queue lock is released and the
                    // game returns to choosing actions without drawing.
                    GameStateManager.Instance.SetActionQueueLock(false);
                    GameStateManager.Instance.SetChooseActionState();
                }
            }
        }

        private void DrawSpecificDiceFromDrawPool(List<Dice> dice, int amount)
        {
            // PopRandom picks amount dice from the matching list, and each picked die then loses
            // one copy from the bag inventory.
            List<Dice> dices = dice.PopRandom(amount, true);

            for (int i = 0; i < dices.Count; i++)
            {
                diceBag.DecreaseDiceAmount(dices[i], 1, true);
            }

            // false marks these dice as drawn from the bag, not the discard.
            drawDicesState.DrawSpecificDice(dices, false, sagesCardDrawDraw);
        }

        private void DrawSpecificDiceFromDiscard(List<Dice> dice, int amount)
        {
            List<Dice> dices = dice.PopRandom(amount, true);

            for (int i = 0; i < dices.Count; i++)
            {
                discard.DecreaseDiceAmount(dices[i], 1, true);
            }

            // true marks these dice as drawn from the discard.
            drawDicesState.DrawSpecificDice(dices, true, sagesCardDrawDraw);
        }

        /// <summary>
        /// Every bag match is taken, then diceToPickRemainingAmount random discard matches.
        /// isFromDiscard gets one false per bag die, then one true per requested discard die, in
        /// the same order the dice are added.
        /// </summary>
        private void DrawSpecificDiceFromBothPools(List<Dice> dice, List<Dice> diceFromDiscard, int diceToPickRemainingAmount)
        {
            List<Dice> dices = new List<Dice>();
            List<bool> isFromDiscard = new List<bool>();

            //add false to is from discard for the amount of dices from first pool
            for (int i = 0; i < dice.Count; i++)
            {
                isFromDiscard.Add(false);
            }

            //add dices from first pool
            dices.AddRange(dice);
            for (int i = 0; i < dice.Count; i++)
            {
                diceBag.DecreaseDiceAmount(dice[i], 1, true);
            }

            //add true to is from discard for the amount of dices from second pool
            for (int i = 0; i < diceToPickRemainingAmount; i++)
            {
                isFromDiscard.Add(true);
            }
            
            // Only the discard side is picked at random; the bag side takes its whole list.
            List<Dice> remainingTakenFromDiscard = diceFromDiscard.PickRandom(diceToPickRemainingAmount, true);

            //add dices from second pool
            dices.AddRange(remainingTakenFromDiscard);
            for (int i = 0; i < remainingTakenFromDiscard.Count; i++)
            {
                discard.DecreaseDiceAmount(remainingTakenFromDiscard[i], 1, true);
            }

            drawDicesState.DrawSpecificDiceFromMoreThanOnePool(dices, isFromDiscard);
        }
    }
}
