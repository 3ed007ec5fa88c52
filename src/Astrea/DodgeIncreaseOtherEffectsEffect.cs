/*
 * Each activation adds effectToIncrease to the owner's PlayerEffects with the same amount, so a
 * dodge grants stacks of another effect. DodgeEffect activates this effect after every dodge. Both
 * description overrides ignore the stored template. They format the localized dodge-trigger phrase
 * with the lowercased critical action text.
 */
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    /// <summary>
    /// This class represents the Dodge Increase Other Effect.
    /// Dodge Increase Other Effect -> increase other effects, current implementation is only focused on critical.
    /// </summary>
    [CreateAssetMenu(fileName = "DodgeIncreaseOtherEffectsEffect", menuName = "Data/Battle/Effects/Austra/DodgeIncreaseOtherEffects Effect")]
    public class DodgeIncreaseOtherEffectsEffect : Effect
    {
        #region FIELDS

        [SerializeField]
        private Effect effectToIncrease;
        [SerializeField]
        private BattleActions.DefaultEffectAction criticalAction;

        #endregion
        #region GETTERS && SETTERS
        
        /// <summary>
        /// Returns an empty template, because the description methods below build their text from a
        /// different localized string.
        /// </summary>
        protected override string GetLocalizedDescription()
        {
            return "";
        }
        
        protected override string GetEffectDescriptionWithAmountReplacedWithX(string localizedDescription, int amount, GameObject effectOwner)
        {
            return Smart.Format(localizationManager.GetLocalizedWheneverYouDodgeCorruption(), GetCriticalActionDescription(amount));
        }

        protected override string GetEffectDescriptionWithAmount(int amount, GameObject effectOwner)
        {
            return Smart.Format(localizationManager.GetLocalizedWheneverYouDodgeCorruption(), GetCriticalActionDescription(amount));
        }
        
        private string GetCriticalActionDescription(int amount)
        {
            // NO_VALUE becomes -1 before the action formats it.
            if (amount == EffectsValues.NO_VALUE)
            {
                amount = -1;
            }

            return criticalAction.GetActionDescription(amount).LowercaseFirst();
        }
        
        #endregion

        #region EFFECT METHODS
        
        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            // The owner must carry a PlayerEffects component; the amount is returned unchanged.
            effectOwner.GetComponent<PlayerEffects>().AddEffect(effectToIncrease, effectAmount);
            return effectAmount;
        }
        #endregion
    }
}
