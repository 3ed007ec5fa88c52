/*
 * Scales the omen's action by the number of dice refined: ActivateYellowBeam runs OmenLogic with
 * ActionValue times diceRefinedAmount, for example 2 × 3 = 6, and leaves the counter and
 * AlreadyUsed alone.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu( fileName = "YellowBeamOmenData", menuName = "Data/Battle/Omens System/Omen Data/Moonie/YellowBeamOmenData" )]
    public class YellowBeamOmenData : OnEnhanceOmenData
    {
        public void ActivateYellowBeam( int diceRefinedAmount )
        {
            OmenLogic.ActivateOmen( BattleAction, ActionValue * diceRefinedAmount );
        }
    }
}
