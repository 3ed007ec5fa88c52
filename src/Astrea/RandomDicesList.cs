/*
 * A DicesList asset variant that adds a serialised dissolve life amount and keeps the inherited
 * lookups.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "RandomDicesList", menuName = "Data/Battle/Dice System/RandomDices List")]
    public class RandomDicesList : DicesList
    {
        [SerializeField] private int maximunDissolveLifeAmount;
    }
}
