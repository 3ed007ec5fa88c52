/*
 * Custom description source that inserts a fixed star-shard count, set in the inspector, into the
 * localized text.
 */
using UnityEngine;
using UnityEngine.Localization.SmartFormat;


namespace Astrea
{
    [CreateAssetMenu(fileName = "StarShardsCustomButtonDescriptionData", menuName = "Data/UIDescriptionData/StarShardsCustomButtonDescriptionData", order = 0)]
    public class StarShardsCustomButtonDescriptionData : CustomButtonDescriptionData
    {
        [SerializeField] private int starShardsAmount = 0;
        
        public override string GetLocalizedDescription(string id)
        {
            // The count fills {0}. For example, "Costs {0}" with starShardsAmount 50 becomes
            // "Costs 50".
            return Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(id), starShardsAmount);
        }
    }

}
