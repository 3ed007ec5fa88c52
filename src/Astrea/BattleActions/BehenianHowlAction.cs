/*
 * Sets the sands-of-time gain to the current soul heat counter multiplied by the action value. The
 * action can be cast only while that product is positive.
 */
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "BehenianHowlAction", menuName = "Data/Battle/Battle Actions/Sothis/BehenianHowl Action")]
    public class BehenianHowlAction : GainSandsOfTimeBasedAction
    {
        [Header("Soul Heat")]
        [SerializeField] protected SoulHeat soulHeat;

        #region Battle

        public override bool CheckConditionToBeCasted(int actionValue)
        {
            return GetSandsOfTimeAmount(actionValue) > 0;
        }

        public override int GetSandsOfTimeAmount(int amount = 0)
        {
            // Example: counter 3 and amount 2 give 6. A zero counter, or the default amount of 0,
            // gives 0.
            return soulHeat.SoulHeatCounter * amount;
        }

        #endregion
    }
}
