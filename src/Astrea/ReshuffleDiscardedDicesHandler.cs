using System.Collections;
using System.Collections.Generic;
using GalreNia.Events;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Moves every die of the discard back into the dice bag, then waits for the shuffle feedback.
    /// </summary>
    [CreateAssetMenu(fileName = "ReshuffleDiscardedDicesHandler", menuName = "Data/Battle/Handlers/Reshuffle Discarded Dices Handler")]
    public class ReshuffleDiscardedDicesHandler : ScriptableObject
    {
        [Header("Dice")]
        [SerializeField] private PlayerDiceInventoryData playerDicePool;
        [SerializeField] private PlayerDiceInventoryData playerDiscard;

        [Header("Feedback")]
        [SerializeField] private VoidEvent OnReshuffleDiscardedDices;
        [SerializeField] private float reshuffleDuration;

        [Header("Debug")]
        [SerializeField] private bool verbose;

        /// <summary>
        /// Stacks keep their amounts; a die already in the bag gets the discarded amount added.
        /// With an empty discard nothing moves and nothing is waited for.
        /// </summary>
        public IEnumerator ReshuffleDices()
        {
            List<InventoryItem> discardedItems = new List<InventoryItem>(playerDiscard.InventoryItems);

            if (discardedItems.Count == 0)
            {
                yield break;
            }

            for (int i = 0; i < discardedItems.Count; i++)
            {
                playerDicePool.IncreaseDiceAmount(discardedItems[i].dice, discardedItems[i].amount, false, false);
            }

            playerDiscard.ClearAllDices();
            playerDicePool.UpdateDicePoolText();
            playerDiscard.UpdateDicePoolText();

            DebugExtensions.DebugLogIfVerbose("RESHUFFLE: " + discardedItems.Count + " discarded dice stacks moved to the dice bag", verbose);

            if (OnReshuffleDiscardedDices != null)
            {
                OnReshuffleDiscardedDices.Raise();
            }

            yield return new WaitForSeconds(reshuffleDuration);
        }
    }
}
