/*
 * Initializing this modifier sets the dice-can't-be-skipped flag on the shared run modifiers
 * manager; nothing in this class clears it again, so repeat calls change nothing.
 */
using UnityEngine;

namespace Astrea.RunModifiers
{
    /// <summary>
    /// Dice cant be skipped run modifier.
    /// </summary>
    [CreateAssetMenu(fileName = "DiceCantBeSkippedRunModifier", menuName = "Data/RunModifiers/DiceCantBeSkippedRunModifier", order = 0)]
    public class DiceCantBeSkippedRunModifier : RunModifier
    {
        public override void Initialize()
        {
            ReferenceSingleton<RunModifiersManager>.Instance.DiceCantBeSkippedRunModifierActive = true;
        }
    }
}
