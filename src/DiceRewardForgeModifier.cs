/*
 * Base asset for changing a reward die; subclasses override GetModifiedDice, and by default the
 * same die comes back unchanged.
 */
using Astrea;
using UnityEngine;

[CreateAssetMenu(fileName = "DiceRewardForgeModifier", menuName = "Data/Rewards/DiceRewardForgeModifier", order = 0)]
public class DiceRewardForgeModifier : ScriptableObject
{
    public virtual Dice GetModifiedDice(Dice dice)
    {
        return dice;
    }
}
