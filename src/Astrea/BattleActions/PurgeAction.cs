/*
 * A battle action castable only from player-owned dice. It locks interaction, destroys the dice
 * currently being acted on, then asks to return to the choose-action state after three frames.
 */
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "PurgeAction", menuName = "Data/Battle/Battle Actions/Purge Action")]
    /// <summary>
    /// Used by the player Zudda
    /// The player will purge or remove the dice
    /// </summary>
    public class PurgeAction : BattleAction
    {
        public override bool CheckConditionToBeCasted(bool playerHand, DiceOwnerEnum diceOwnerEnum)
        {
            return diceOwnerEnum == DiceOwnerEnum.PLAYER;
        }

        public override void Cast(GameObject source)
        {
            ReferenceSingleton<GameStateManager>.Instance.SetNoInteractionState();

            // The current action instance is read as a DiceInstance; the as-cast gives null for
            // any other type.
            DiceInstance diceInstance = ReferenceSingleton<BattleHandler>.Instance.CurrentActionInstance as DiceInstance;

            diceInstance.DestroyDiceDisposeAction();
            ReferenceSingleton<GameStateManager>.Instance.TryEnterChooseActionState(WaitForFramesType.ThreeFrames);
        }
    }
}
