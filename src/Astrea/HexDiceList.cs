/*
 * A DicesList asset variant that adds a serialised hex tier field and keeps the inherited name
 * lookup and renaming.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "HexDicesList", menuName = "Data/Battle/Dice System/Hex Dices List")]
    public class HexDiceList : DicesList
    {
        [SerializeField] private DiceTier hexDiceTier;
    }
}
