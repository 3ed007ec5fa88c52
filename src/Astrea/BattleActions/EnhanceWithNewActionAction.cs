/*
 * Extends the enhance action so that it swaps the battle action on a die's action face for a
 * configured one, as well as setting the new action value. The base class decides which override
 * runs: first action, second action or both. Each override writes the new action and value into
 * the matching slots and then recomputes the action value modifier.
 */
using UnityEngine;
using GalreNia.Types;

namespace Astrea.BattleActions {
    [CreateAssetMenu(fileName = "EnhanceWithNewActionAction", menuName = "Data/Battle/Battle Actions/Moonie/EnhanceWithNewAction Action")]
    /// <summary>
    /// Enhanced Version of the normal enhance action (just can add a new action)
    /// </summary>
    public class EnhanceWithNewActionAction : EnhanceAction {
        [SerializeField] private BattleAction newBattleAction;
        [SerializeField] private bool addJapaneseVisualBugFix = false;
        [SerializeField] private bool anyDice = false;

        public BattleAction NewBattleAction { get => newBattleAction; }
        public bool AddJapaneseVisualBugFix { get => addJapaneseVisualBugFix; }
        public bool AnyDice { get => anyDice; }
        /// <summary>
        /// The modifier update runs last, after both the action and the value are written, so it
        /// sees the final pair.
        /// </summary>
        protected override void EnhanceFirstAction(DiceInstance diceInstance) {
            diceInstance.ActionFace.BattleAction = newBattleAction;

            diceInstance.ActionFace.ActionValue = newActionValue;
            diceInstance.ActionFace.UpdateActionValueModifier();
        }

        /// <summary>
        /// Only the second slot changes; the first action and its value stay as they were.
        /// </summary>
        protected override void EnhanceSecondAction(DiceInstance diceInstance) {
            diceInstance.ActionFace.SecondBattleAction = newBattleAction;

            diceInstance.ActionFace.SecondActionValue = newActionValue;
            diceInstance.ActionFace.UpdateActionValueModifier();
        }

        /// <summary>
        /// Both slots get the same action and the same value, and a single modifier update covers
        /// them.
        /// </summary>
        protected override void EnhanceBothActions(DiceInstance diceInstance) {
            diceInstance.ActionFace.BattleAction = newBattleAction;
            diceInstance.ActionFace.ActionValue = newActionValue;

            diceInstance.ActionFace.SecondBattleAction = newBattleAction;
            diceInstance.ActionFace.SecondActionValue = newActionValue;
            diceInstance.ActionFace.UpdateActionValueModifier();
        }
    }
}
