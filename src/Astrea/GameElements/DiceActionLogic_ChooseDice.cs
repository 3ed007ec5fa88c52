using Astrea.GameStates;
using GalreNia.Events;
using UnityEngine;

namespace Astrea.GameElements
{
    /// <summary>
    /// Logic of the actions that take other dice as input: the die goes to the dice target cast
    /// state (ActionGameState) and the picking happens in ChooseDicesState.
    /// </summary>
    [CreateAssetMenu(fileName = "DiceActionLogic_ChooseDice", menuName = "Data/Battle/Logics/Dice Action/Choose Dice")]
    public class DiceActionLogic_ChooseDice : DiceActionLogic
    {
        [Header("Choose Dice")]
        [SerializeField] private GameState chooseDicesState;

        [Header("Events")]
        [SerializeField] private VoidEvent onChooseDiceStateEvent;

        public GameState ChooseDicesState => chooseDicesState;

        /// <summary>
        /// Raised when the dice target cast state starts, so the choose-dice slots are shown.
        /// </summary>
        public VoidEvent OnChooseDiceStateEvent => onChooseDiceStateEvent;
    }
}
