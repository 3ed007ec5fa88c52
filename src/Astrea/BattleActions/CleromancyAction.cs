/*
 * Grants light shield scaled by how many dice were chosen, draws that many new dice, then discards
 * the chosen dice without exhausting them. Casting needs at least one die left in the dice pool or
 * the discard, so the draw has something to pull from, and needs enough dice in hand.
 */
using Astrea.GameStates;
using GalreNia.Events;
using GalreNia.Variables;
using UnityEngine;
using UnityEngine.Events;

namespace Astrea.BattleActions {
    [CreateAssetMenu(fileName = "CleromancyAction", menuName = "Data/Battle/Battle Actions/Orion/Cleromancy Action")]
    public class CleromancyAction : ChooseDiceAction {
        [Header("Event")]
        [SerializeField] private ListDiceInstanceEvent OnDiscardUsedDicesWithoutExhaust;

        [Header("Draw State")]
        [SerializeField] private DrawDicesState drawDicesState;

        [Header("Dice Pools")]
        [SerializeField] private PlayerDiceInventoryData dicePool;
        [SerializeField] private PlayerDiceInventoryData discard;

        [Header("Light Shield")]
        [SerializeField] private DefaultEffectAction lightShieldAction;
        [SerializeField] private int amountOfLightShieldPerDice = 1;

        public DefaultEffectAction LightShieldAction { get { return lightShieldAction; } }
        public int AmountOfLightShieldPerDice { get { return amountOfLightShieldPerDice; } }

        /// <summary>
        /// Both pools being empty makes the action uncastable. Cast from the hand, it needs more
        /// than one die in hand; cast from anywhere else, one die is enough.
        /// </summary>
        public override bool CheckConditionToBeCasted(bool playerHand, DiceOwnerEnum diceOwnerEnum) {
            if (!(dicePool.GetDicesAmount() > 0 || discard.GetDicesAmount() > 0)) {
                return false;
            }

            if (playerHand) {
                return ReferenceSingleton<PlayerDiceManager>.Instance.GetDiceInHandAmount() > 1;
            }

            return ReferenceSingleton<PlayerDiceManager>.Instance.GetDiceInHandAmount() > 0;
        }

        public override void Cast(GameObject source) {
            // The action queue is locked before the shield, draw and discard steps run, and this
            // method does not release the lock itself.
            ReferenceSingleton<GameStateManager>.Instance.SetActionQueueLock(true);

            // Shield is amountOfLightShieldPerDice times the number of chosen dice: with the
            // default of 1 and three dice chosen, 3 shield is applied, with the source as both
            // caster and target.
            lightShieldAction.DefaultCast(source, amountOfLightShieldPerDice * diceList.Count, source, true, true);

            // The draw count matches the number of chosen dice, and the draw is requested before
            // those dice are discarded, so the hand is refilled one for one.
            drawDicesState.DrawActionCast(diceList.Count);

            OnDiscardUsedDicesWithoutExhaust.Raise(diceList);
        }
    }
}
