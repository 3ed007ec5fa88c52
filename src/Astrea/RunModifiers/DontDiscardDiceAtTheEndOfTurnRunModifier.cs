using UnityEngine;

namespace Astrea.RunModifiers
{
    /// <summary>
    /// Dont discard dice at the end of turn run modifier.
    /// </summary>
    [CreateAssetMenu(fileName = "DontDiscardDiceAtTheEndOfTurnRunModifier", menuName = "Data/RunModifiers/DontDiscardDiceAtTheEndOfTurnRunModifier", order = 0)]
    public class DontDiscardDiceAtTheEndOfTurnRunModifier : RunModifier
    {
        public override void Initialize()
        {
            // Sets a manager flag; the discard step reads it to keep dice.
            ReferenceSingleton<RunModifiersManager>.Instance.DontDiscardDiceAtTheEndOfTurnRunModifierActive = true;
        }
    }
}
