using UnityEngine;

namespace Astrea.RunModifiers
{
    /// <summary>
    /// Run modifier for modifying die drawn from a die reward, based on the index to forge modifier.
    /// </summary>
    [CreateAssetMenu(fileName = "DiceRewardForgeModifierRunModifier", menuName = "Data/RunModifiers/DiceRewardForgeModifierRunModifier", order = 0)]
    public class DiceRewardForgeModifierRunModifier : RunModifier
    {
        [SerializeField] private DiceRewardForgeModifier diceRewardForgeModifier = null;

        public override void Initialize()
        {
            // Added to a list, so several forge modifiers stack and are applied in the order they
            // were initialised.
            ReferenceSingleton<RunModifiersManager>.Instance.DiceRewardForgeModifierRunModifiers.Add(diceRewardForgeModifier);
        }
    }
}
