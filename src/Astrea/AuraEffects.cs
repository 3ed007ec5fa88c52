/*
 * Aura effect whose description is the base effect description followed by a new line and the
 * localized text saying the aura stays active.
 */
using UnityEngine;

namespace Astrea {
    [CreateAssetMenu(fileName = "AuraEffects", menuName = "Data/Battle/Effects/Enemy/AuraEffects")]
    public class AuraEffects : Effect
    {
        private const string auraEffectStayActiveID = "AuraEffectStayActive";
        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            return base.GetEffectDescription(amount, effectOwner) + "\n" + localizationManager.GetLocalizedString(auraEffectStayActiveID);
        }
    }
}
