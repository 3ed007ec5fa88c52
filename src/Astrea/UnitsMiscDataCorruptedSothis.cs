/*
 * Corrupted Sothis variant that tracks evil soul heat: purifying during the player's turn adds one
 * heat, and the end of all turns resets heat once it has reached its maximum.
 */
using NaughtyAttributes;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "UnitsMiscData", menuName = "Data/Battle/Units/UnitsMiscDataCorruptedSothis")]
    public class UnitsMiscDataCorruptedSothis : UnitsMiscData
    {
        [Header("Corrupted Sothis")] 
        [HorizontalLine(2f, EColor.Black)]
        [SerializeField] private EvilSoulHeat evilSoulHeat;
        
        public override void OnEndOfAllTurns()
        {
            // This is an exact equality check: with a maximum of 3, a counter of 3 resets, while a
            // counter of 2 is left unchanged.
            if (evilSoulHeat.EvilSoulHeatCounter == evilSoulHeat.EvilSoulHeatMaxCounter)
            {
                evilSoulHeat.ResetSoulHeat();
                return;
            }
        }

        public override void CustomOnPurifyEffects()
        {
            if (ReferenceSingleton<TurnManager>.Instance.CurrentTurn == ReferenceSingleton<TurnManager>.Instance.PlayerTurn)
            {
                evilSoulHeat.ModifyEvilSoulHeat(1);
            }
        }
    }
}
