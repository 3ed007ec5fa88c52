/*
 * Supplies the tag text for the boost link: the add-die line with its count shown as X, followed
 * by the player boost effect's discard-during-draw purification text.
 */
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(
        fileName = "BoostHeveliusLinkEffectCustomTag",
        menuName = "Data/Battle/Battle Actions/Tags/BoostHeveliusLinkEffectCustomTag", order = 0)]
    public class BoostHeveliusLinkEffectCustomTag : Tag
    {
        [SerializeField] private PlayerEffectsList playerEffectsList;
        
        public override string GetTagDescription()
        {
            // The add-die text is formatted with 999999999, and that digit run is then swapped for
            // the localized X.
            string addDieString =  Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedAddDie(), 999999999).Replace("999999999", ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedX());

            return addDieString + playerEffectsList.PlayerBoostEffect.GetDieDiscardedDuringDrawPhasePurificationDescription();
        }
    }
}
