/*
 * Holds a dodge percentage and formats it into its description; it has no activation logic.
 * NO_VALUE or -1 selects the placeholder form with the base class's replacement number. Any other
 * amount is placed after the percentage.
 */
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    /// <summary>
    /// This class represents the Smoke Bomb Effect.
    /// SmokeBomb Effect -> holds the dodge percentage shown in its description.
    /// </summary>
    [CreateAssetMenu(fileName = "SmokeBombEffect", menuName = "Data/Battle/Effects/Austra/SmokeBomb Effect")]
    public class SmokeBombEffect : Effect
    {
        #region FIELDS

        [SerializeField]
        private int dodgePercentage;

        #endregion

        #region GETTERS && SETTERS
        
        /// <summary>
        /// Read-only access to the configured percentage.
        /// </summary>
        public int DodgePercentage
        {
            get
            {
                return dodgePercentage;
            }
        }
        
        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            string description = "";

            if (amount == EffectsValues.NO_VALUE || amount == -1)
            {
                description = GetEffectDescriptionWithAmountReplacedWithX(GetLocalizedDescription(), dodgePercentage, GetNumberToReplaceWithX ());
            }
            else
            {
                // Example: a percentage of 25 and an amount of 2 give the template the arguments
                // 25 and 2.
                description = Smart.Format(GetLocalizedDescription(), dodgePercentage, amount);
            }

            return description + AppendedDescription();
        }
        #endregion
    }
}
