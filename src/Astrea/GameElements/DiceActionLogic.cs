using Astrea.GameStates;
using UnityEngine;

namespace Astrea.GameElements
{
    /// <summary>
    /// How a die or rune carrying the action is used once it is picked up: the game state entered
    /// while it is held (choose a target, cast with no target, choose dice, ...).
    /// </summary>
    [CreateAssetMenu(fileName = "DiceActionLogic", menuName = "Data/Battle/Logics/Dice Action/Dice Action Logic")]
    public class DiceActionLogic : ScriptableObject
    {
        [Header("Game State")]
        [SerializeField] private GameState actionGameState;

        public GameState ActionGameState => actionGameState;
    }
}
