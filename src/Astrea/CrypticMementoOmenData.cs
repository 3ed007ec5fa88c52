/*
 * At battle start, runs the standard start-of-battle activation. After the same 0.6 s delay, it
 * raises the maximum over-corruption of each corrupted animal active at that moment. It also gives
 * the start-turn handler a callback that plays feedback and returns the bonus, so the handler can
 * apply the same amount in its own flow. Removal is inherited and only takes the start-of-battle
 * action out of its list.
 */
using GalreNia.Variables;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;
using GalreNia;

namespace Astrea
{
    [CreateAssetMenu(fileName = "CrypticMementoOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/CrypticMemento Omen Data")]
    public class CrypticMementoOmenData : OnStartOfBattleOmenData
    {
        [Header("Additional Purify With Drawback Omen Data")]
        [SerializeField]
        private int additionalOverCorrupt;
        [SerializeField]
        private CurrentCorruptedAnimals currentCorruptedAnimals;
        
        public override void Initialize(OmenInstance omenInstance)
        {
            omenAction = () =>
            {
                // Calls the action the base helper returns right away: feedback now, ActivateOmen
                // after 0.6 s.
                StartOfBattleOmenAction(omenInstance)();
                InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance, 0.6f, () =>
                {
                    // The list is read when the delayed callback runs, so any animal added before
                    // then is included.
                    for (var i = 0; i < currentCorruptedAnimals.activeCorruptedAnimals.Count; i++)
                    {
                        currentCorruptedAnimals.activeCorruptedAnimals[i].GetComponent<CorruptedAnimalCorruptionStats>().
                            ModifyMaxOverCorruption(additionalOverCorrupt);
                    }
                });
            };
            
            // This is a single slot, so assigning here replaces any earlier callback.
            startBattleStartEndTurnOmensHandler.CrypticMementoOmenAction = () =>
            {
                omenInstance.ActivateOmenFeedback();
                return additionalOverCorrupt;
            };
            
            AddToStartOfBattleOmenActions();
        }
        
        public override string OmenConvertedDescription()
        {
            var startOfBattleLocalizedDescription = GetStartOfBattleLocalizedDescription();
            
            // Smart.Format fills the raw description with additionalOverCorrupt. The
            // start-of-battle line follows on a new line, with the battle action text lowercased
            // at the start.
            return Smart.Format(GetOmenRawLocalizedDescription(), additionalOverCorrupt) + 
                   "\n" + startOfBattleLocalizedDescription + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace() +
                   GetOmenConvertedDescriptionBattleAction().LowercaseFirst();
        }
    }
}
