/*
 * Slate of Plenty turns an excess purify amount reported by the Sothis handler into its battle
 * action, scaled by ActionValue. It holds the handler's single SlateOfPlentyOmenAction slot from
 * Initialize until OmenRemoved clears it.
 */
using UnityEngine;
using UnityEngine.Localization;

namespace Astrea
{
    [CreateAssetMenu(fileName = "SlateOfPlentyOmenData", menuName = "Data/Battle/Omens System/Omen Data/Sothis/SlateOfPlentyOmenData")]
    public class SlateOfPlentyOmenData : OmenData
    {
        [Header("Slate of Plenty Omen")]
        [SerializeField]
        private SothisOmensHandler sothisOmensHandler;
        public override void Initialize(OmenInstance omenInstance)
        {
            sothisOmensHandler.SlateOfPlentyOmenAction = exceedPurifyAmount =>
            {
                omenInstance.EnqueueOmenFeedbackAndPlay();
                // A null action is passed along with the value. An excess of 4 with ActionValue 2
                // gives 8.
                OmenLogic.ActivateOmen(null, exceedPurifyAmount * ActionValue);
            };
        }

        public override void OmenRemoved()
        {
            sothisOmensHandler.SlateOfPlentyOmenAction = null;
        }

        public override string OmenConvertedDescription()
        {
            string actionText = LanguagesIndexes.RemoveLastIfNotJapaneseNorKoreanNorTraditionalChinese(GetOmenConvertedDescriptionBattleAction());
            // The trimmed battle-action text fills the raw description template.
            return GetOmenRawLocalizedDescription().Smart(actionText);
        }
    }
}
