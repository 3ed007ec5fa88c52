using Astrea.GameElements;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Scene holder of the assets that modded content is resolved against, e.g. the drag-and-drop
    /// logic a modded battle action names by enum.
    /// </summary>
    public class ModHelper : ReferenceSingleton<ModHelper>
    {
        [Header("Dice Action Logics")]
        [SerializeField] private DiceActionLogicsList diceActionLogicsList;

        public DiceActionLogicsList DiceActionLogicsList => diceActionLogicsList;
    }
}
