/*
 * At battle start, applies the omen's battle action to each active companion, using that
 * companion's maximum corruption as the amount. Feedback plays at once and the companions are
 * processed 0.6 s later. The description wraps the action text in a localized "where X" phrase.
 */
using UnityEngine;
using GalreNia;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ShiningApparatusOmenData", menuName = "Data/Battle/Omens System/Omen Data/Hevelius/ShiningApparatus Omen Data")]
    public class ShiningApparatusOmenData : OnStartOfBattleOmenData
    {
        [Header("Sent Blast Omen")]
        [SerializeField]
        private CurrentCompanions currentCompanions;
        
        public override void Initialize(OmenInstance omenInstance)
        {
            omenAction = () =>
            {
                omenInstance.ActivateOmenFeedback();
                InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance, 0.6f, () =>
                {
                    // The companion list is read after the delay, so it reflects the companions
                    // active at that moment.
                    for (var i = 0; i < currentCompanions.ActiveCompanions.Count; i++)
                    {
                        var currentCompanion = currentCompanions.ActiveCompanions[i];
                        // The cast truncates toward zero. For example, a MaxCorruption of 12.7
                        // applies 12.
                        var currentCompanionPurifyAmount = (int)currentCompanion.GetComponent<CorruptionStats>().MaxCorruption;
                        
                        OmenLogic.ActivateOmen(BattleAction,
                            currentCompanionPurifyAmount, target: currentCompanion);
                    } 
                });
            };
            
            AddToStartOfBattleOmenActions();
        }

        public override string OmenConvertedDescription()
        {
            var startOfBattleDescription = GetStartOfBattleLocalizedDescription();
            // The action text is lowercased at the start and shortened with RemoveLast before
            // being passed as the condition to GetLocalizedWhereX.
            var conditionText = GetOmenConvertedDescriptionBattleAction().LowercaseFirst().RemoveLast();
            return startOfBattleDescription + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace() + 
                   ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedWhereX(conditionText, false, GetOmenRawLocalizedDescription());
        }
    }
}
