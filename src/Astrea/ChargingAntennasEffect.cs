/*
 * Adds a configured dodge effect to a target and builds its description from a separate dodge
 * action. Both description overrides pass the same lowercased action text into Smart.Format. One
 * uses the template it is given and the other fetches the localized template itself. ApplyDodge
 * grants the dodges with the caller's amount and returns that amount unchanged.
 */
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    /// <summary>
    /// This class represents the Charging Antennas Effect.
    /// Charging Antennas Effect -> player will receive dodges.
    /// </summary>
    [CreateAssetMenu(fileName = "ChargingAntennasEffect", menuName = "Data/Battle/Effects/Austra/ChargingAntennas Effect")]
    public class ChargingAntennasEffect : Effect
    {
        #region FIELDS

        /// <summary>
        /// Effect asset that ApplyDodge adds to the target's UnitEffects, using the caller's
        /// amount.
        /// </summary>
        [SerializeField]
        private DodgeEffect dodgeEffect;
        [SerializeField]
        private BattleActions.DefaultEffectAction dodgeAction;

        #endregion
        #region GETTERS && SETTERS
        
        protected override string GetEffectDescriptionWithAmountReplacedWithX(string localizedDescription, int amount, GameObject effectOwner)
        {
            return Smart.Format(localizedDescription, GetDodgeActionDescription(amount));
        }

        protected override string GetEffectDescriptionWithAmount(int amount, GameObject effectOwner)
        {
            return Smart.Format(GetLocalizedDescription(), GetDodgeActionDescription(amount));
        }

        private string GetDodgeActionDescription(int amount)
        {
            // NO_VALUE is changed to -1 before the action formats it. IridescentLightEffect and
            // SmokeBombEffect treat -1 the same way as NO_VALUE.
            if (amount == EffectsValues.NO_VALUE)
            {
                amount = -1;
            }

            // Lowercasing the first letter lets the action text sit in the middle of the localized
            // sentence.
            return dodgeAction.GetActionDescription(amount).LowercaseFirst();
        }
        
        #endregion

        #region EFFECT METHODS

        public int ApplyDodge(int effectAmount, GameObject target)
        {
            target.GetComponent<UnitEffects>().AddEffect(dodgeEffect, effectAmount);
            return effectAmount;
        }
        #endregion
    }
}
