/*
 * Fills the health bar tooltip with current and maximum hearts.
 */
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "HealthBarDescriptionData", menuName = "Data/UIDescriptionData/HealthBarDescriptionData", order = 0)]
    public class HealthBarDescriptionData : ButtonDescriptionData
    {
        [Header("Player Data")]
        [SerializeField] private PlayerData playerData;

        [Header("Hearts Button")]
        [SerializeField] private bool heartsPreviewButton;

        public override string ButtonDescription { get => GetDescription(); }

        private string GetDescription()
        {
            // Preview mode joins two lines. The fixed HealthBar_D text is formatted with the
            // hearts, then the asset's own description is formatted with the click or select word.
            // Otherwise the asset's description gets hearts as {0} and maximum hearts as {1}.
            if (heartsPreviewButton == true)
            {
                return Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("HealthBar_D"), playerData.CurrentPlayerHearts, playerData.CurrentPlayerMaxHearts) + "\n" +  
                       Smart.Format(GetLocalizedDescription(), GetLocalizedClickInputString());
            }
            return Smart.Format(GetLocalizedDescription(), playerData.CurrentPlayerHearts, playerData.CurrentPlayerMaxHearts);
        }
    }
}
