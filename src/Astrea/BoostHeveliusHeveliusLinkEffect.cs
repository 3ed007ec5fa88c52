/*
 * Builds the description for the boost variant of the companion link. In place of the wrapped
 * link's text it shows the localized add-die line formatted with the amount, then the player boost
 * effect's purification-on-discard text, the stay-active note and any appended description.
 */
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "BoostHeveliusHeveliusLinkEffect", menuName = "Data/Battle/Effects/Hevelius/BoostHeveliusHeveliusLink Effect")]
    public class BoostHeveliusHeveliusLinkEffect : HeveliusHeveliusLinkEffect
    {
        [SerializeField] private PlayerEffectsList playerEffectsList;
        
        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            string dieMoveToHandDescription = Smart.Format(localizationManager.GetLocalizedAddDie(), amount) + playerEffectsList.PlayerBoostEffect.GetDieDiscardedDuringDrawPhasePurificationDescription();
            string effectStayActiveDescription = GetEffectStayActiveDescription();

            return dieMoveToHandDescription + effectStayActiveDescription + AppendedDescription();
        }
    }
}
