/*
 * Royal Scarab acts at the end of the player's turn for each companion carrying an affliction. Its
 * check override queues omenAction only when that count is above zero. The action counts again and
 * passes count times ActionValue to OmenLogic, with a null action and no corruption or purify
 * modifier. The description frames this as a for-each clause about sentinels with the affliction
 * effect.
 */
using UnityEngine;
using UnityEngine.Events;
using Astrea.BattleActions;
using GalreNia.Events;

namespace Astrea
{
    [CreateAssetMenu(fileName = "RoyalScarabOmenData", menuName = "Data/Battle/Omens System/Omen Data/Sothis/RoyalScarabOmenData")]
    public class RoyalScarabOmenData : EndOfTurnOmenData
    {
        [Header("Royal Scarab Omen Data")]
        [SerializeField]
        protected CurrentCompanions currentCompanions;
        [SerializeField]
        private EffectsList effectsList;
        public override void Initialize(OmenInstance omenInstance)
        {
            omenAction = () =>
            {
                // With 2 afflicted companions and ActionValue 4 the value is 8. The count is taken
                // again when the action runs, not reused from the check.
                int sentinelsWithAffliction = currentCompanions.IsCompanionsWithAfflictionGetAmount();
                Debug.Log("ROYAL SCARAB**************************");
                omenInstance.ActivateOmenFeedback();
                OmenLogic.ActivateOmen(null, sentinelsWithAffliction * ActionValue, null, null, CorruptionPurifyModifierEnum.NONE, true);
            };
            // omenAction exists before base.Initialize registers the overridden check.
            base.Initialize(omenInstance);
        }

        protected override System.Action GetOmenCheckActivationAction()
        {
            return () =>
            {
                // With no afflicted companions, nothing is queued for this turn.
                if (currentCompanions.IsCompanionsWithAfflictionGetAmount() == 0)
                {
                    return;
                }
                startBattleStartEndTurnOmensHandler.EndOfTurnOmenActions.Add(omenAction);
            };
        }

        public override string OmenConvertedDescription()
        {
            // The for-each template is filled with the trimmed battle-action text first and the
            // afflicted-sentinels phrase second.
            string actionText = localizationManager.GetLocalizedForEach().Smart(
                LanguagesIndexes.RemoveLastIfNotJapaneseNorKoreanNorTraditionalChinese(GetOmenConvertedDescriptionBattleAction()),
                localizationManager.GetLocalizedEffectSentinelsHaveFormatted(effectsList.AfflictionEffect));
            return GetEndOfPlayerTurnLocalizedDescription() + 
                ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace() + 
                actionText; 
        }
    }
}
