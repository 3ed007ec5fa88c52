/*
 * Installs a per-die callback on the Moonie handler. It returns ActionValue for dice of the
 * hexDiceTier tier and 1 for every other die, and OmenRemoved clears it.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "LunarSingularityOmenData", menuName = "Data/Battle/Omens System/Omen Data/Moonie/LunarSingularityOmenData")]
    public class LunarSingularityOmenData : OmenData
    {
        [Header("Lunar Singularity")]
        [SerializeField] MoonieOmensHandler moonieOmensHandler;
        [SerializeField] DiceTier hexDiceTier;

        public override void Initialize( OmenInstance omenInstance )
        {
            // Assignment replaces whatever was in this single handler slot, so only one Lunar
            // Singularity callback is active at a time.
            moonieOmensHandler.LunarSingularityOmenAction = ( DiceInstance diceInstance ) => {
                if( diceInstance.Dice.DiceTier == hexDiceTier ) {
                    return ActionValue;
                }
                else {
                    return 1;
                }
            };
        }

        public override void OmenRemoved()
        {
            moonieOmensHandler.LunarSingularityOmenAction = null;
        }
    }
}
