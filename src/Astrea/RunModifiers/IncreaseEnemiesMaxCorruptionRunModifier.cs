/*
 * Initializing this modifier stores its percentage on the run modifiers manager as a fraction,
 * overwriting any earlier value rather than adding to it.
 */
using UnityEngine;

namespace Astrea.RunModifiers
{
    /// <summary>
    /// Increase enemies max corruption run modifier.
    /// </summary>
    [CreateAssetMenu(fileName = "IncreaseEnemiesMaxCorruptionRunModifier", menuName = "Data/RunModifiers/IncreaseEnemiesMaxCorruptionRunModifier", order = 0)]
    public class IncreaseEnemiesMaxCorruptionRunModifier : RunModifier
    {
        [SerializeField] private int increaseMaxCorruptionPercentage = 0;

        public override void Initialize()
        {
            // Dividing by 100f keeps the fraction: 25 becomes 0.25, where integer division would
            // give 0.
            ReferenceSingleton<RunModifiersManager>.Instance.IncreaseEnemiesMaxCorruptionRunModifierAmount = increaseMaxCorruptionPercentage / 100f;
        }
    }
}
