/*
 * Relays two inspector-wired UI events for the player's full dice pool. The button press raises an
 * event that carries the inventory data to whatever shows the pool canvas, and a pool change is
 * passed to the omen handler.
 */
using GalreNia.Events;
using UnityEngine;

namespace Astrea
{
    public class AllDiceButton : MonoBehaviour
    {
        [Header("Dice Pools")]
        [SerializeField] private PlayerDiceInventoryData playerAllDice = null;

        [SerializeField] private PlayerDiceInventoryDataEvent OnShowPoolAllDiceCanvas = null;

        [SerializeField] private PurifyOmensHandler purifyOmensHandler = null;

        #region Events

        public void ShowAllDiceButtonPressed()
        {
            OnShowPoolAllDiceCanvas.Raise(playerAllDice);
        }

        /// <summary>
        /// Runs each time the pool changes, so the handler can react to dice added to the pool.
        /// </summary>
        public void OnPlayerAllDiceChange()
        {
            purifyOmensHandler.DiceAddedToDicePoolCheckDicesmithHelmetAction();
        }

        #endregion
    }
}
