/*
 * Forces criticals by setting CriticalEffect's IridescentLight flag on activation, and stores a
 * purify percentage used in its description. The flag stays set until CriticalEffect.Initialize
 * clears it.
 */
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    /// <summary>
    /// This class represents the IridescentLight Effect.
    /// IridescentLight Effect -> critical triggers automatically, and purify percentage.
    /// </summary>
    [CreateAssetMenu(fileName = "IridescentLightEffect", menuName = "Data/Battle/Effects/Austra/IridescentLight Effect")]
    public class IridescentLightEffect : Effect
    {
        #region FIELDS

        [Header("Critical Damage")]
        [SerializeField]
        private CriticalEffect criticalEffect;
        [SerializeField]
        private int purifyPercentage;

        #endregion
        #region GETTERS && SETTERS

        public int PurifyPercentage
        {
            get
            {
                return purifyPercentage;
            }
        }
        
        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            string description = "";

            // NO_VALUE and -1 both give the placeholder form, with the percentage first and the
            // base class's replacement number second. Any other amount fills the second slot
            // directly.
            if (amount == EffectsValues.NO_VALUE || amount == -1)
            {
                description = GetEffectDescriptionWithAmountReplacedWithX(GetLocalizedDescription(), purifyPercentage, GetNumberToReplaceWithX ());
            }
            else
            {
                description = Smart.Format(GetLocalizedDescription(), purifyPercentage, amount);
            }

            return description + AppendedDescription();
        }
        
        #endregion

        #region EFFECT METHODS
        
        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            // Returns the amount unchanged; only the critical flag is changed.
            criticalEffect.CriticalIridescentLight = true;
            return effectAmount;
        }
        #endregion
    }
}
