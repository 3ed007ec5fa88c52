/*
 * Consumes chosen dice of the hex tier from the hand and purifies in return. Only hex-tier dice
 * can be chosen, and the action is castable only while such a die is in hand. After the chosen
 * dice are removed and stored, purify is activated through omen logic with the cast amount. It is
 * activated extra times when one of the chosen dice is the paralyzed hex die, and then the
 * moonlight effect is checked with activation on the player.
 */
using GalreNia.Types;
using GalreNia;
using NaughtyAttributes;
using UnityEngine;
using Febucci.UI.Core;

namespace Astrea.BattleActions {
    [CreateAssetMenu(fileName = "MoonBathAction", menuName = "Data/Battle/Battle Actions/Moonie/MoonBath Action")]
    public class MoonBathAction : ChooseDiceAction {
        [Header("Moon Bath Specifics")]
        [SerializeField] private DiceTier hexDiceTier;
        [SerializeField] private PurifyAction purifyAction;
        [SerializeField] private OmenLogic targetToPurifyLogic;
        [SerializeField] private PlayerDice paralyzedHexDie;
        /// <summary>
        /// Number of extra purify activations when the paralyzed hex die is among the chosen dice;
        /// 0 or less adds none.
        /// </summary>
        [SerializeField] private int paralyzedHexDieAdditionalTimes;

        [Header("Description")]
        [SerializeField] private Tag tagHexDie;

        [Header("Moonlight Effect")]
        [SerializeField] private Effect moonlightEffect;

        /// <summary>
        /// Turns on the log line written for each destroyed die.
        /// </summary>
        [Header("Debug")]
        [SerializeField, HorizontalLine(2f, EColor.Black)] protected bool verbose;

        public PurifyAction PurifyAction { get { return purifyAction; } }
        public PlayerDice ParalyzedHexDie { get { return paralyzedHexDie; } }
        public int ParalyzedHexDieAdditionalTimes { get { return paralyzedHexDieAdditionalTimes; } }
        public Tag TagHexDie { get { return tagHexDie; } }

        /// <summary>
        /// Scans the hand in order and returns true at the first hex-tier die; an empty hand gives
        /// false.
        /// </summary>
        public override bool CheckConditionToBeCasted(bool playerHand, DiceOwnerEnum diceOwnerEnum) {
            for (int i = 0; i < ReferenceSingleton<PlayerDiceManager>.Instance.GetDiceInHandAmount(); i++) {
                if(ReferenceSingleton<PlayerDiceManager>.Instance.GetDiceInstanceFromHand(i).Dice.DiceTier == hexDiceTier) {
                    return true;
                }
            }

            return false;
        }

        public override bool CheckCondition(DiceInstance diceInstance) {
            return diceInstance.Dice.DiceTier == hexDiceTier;
        }

        /// <summary>
        /// Destroys every chosen die, then purifies; extra purifies apply if any chosen die is the paralyzed hex die.
        /// </summary>
        public override void CastAmount(int amount, GameObject source) {
            // Check if this instance to destroy is a paralyzed hex die
            bool isParalyzedHexDie = diceList.Exists(diceInstance => diceInstance.Dice.DiceName == paralyzedHexDie.DiceName);

            // Destroy all hex dice
            for (int i = 0; i < diceList.Count; i++) {
                // The paralyzed check above runs before this loop, while every chosen die is still
                // available to inspect.
                DiceInstance diceInstance = diceList[i];
                DebugExtensions.DebugLogIfVerbose(string.Format("MOON BATH: Destroyed status dice {0}", diceInstance.name), verbose);
                // Each die is taken out of the hand before its instance is stored.
                ReferenceSingleton<PlayerDiceManager>.Instance.RemoveDiceInstanceFromHand(diceInstance);
                diceInstance.StoreDiceInstance();
            }

            PlaySFX();

            // Now, activate the purify action, N amount of times equal to the hex dice destroyed
            targetToPurifyLogic.ActivateOmen(purifyAction, amount, null, source, CorruptionPurifyModifierEnum.NONE, false);

            // If the paralyzed hex die was destroyed, purify additional times
            if (isParalyzedHexDie) {
                // Each extra pass repeats the whole purify with the same amount: with amount 2 and
                // one additional time, purify is activated twice, each time with 2.
                for (int i = 0; i < paralyzedHexDieAdditionalTimes; i++) {
                    targetToPurifyLogic.ActivateOmen(purifyAction, amount, null, source, CorruptionPurifyModifierEnum.NONE, false);
                }
            }

            // Moonlight
            ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<PlayerEffects>().IsEffectActiveWithActivation(moonlightEffect, false, true);

            // VFX
            SpawnVFXOnPlayerPosition(4);
        }
    }
}
