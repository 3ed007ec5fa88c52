using System;
using System.Collections.Generic;

namespace Astrea
{
    /// <summary>
    /// The dice of one tier.
    /// </summary>
    [Serializable]
    public class DiceTierDiceList
    {
        public DiceTier tier;
        public List<Dice> diceList = new List<Dice>();

        public DiceTierDiceList(DiceTier tier)
        {
            this.tier = tier;
        }
    }
}
