/*
 * Singing Urn scales its action by a sequence amount that the Sothis handler reports through its
 * single SingingUrnOmenAction slot. On each report it plays feedback at once and activates the
 * omen two frames later with sequenceAmount times ActionValue. Removal clears the slot. The
 * description builds a for-each clause about the chanting effect.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization;

namespace Astrea
{
    [CreateAssetMenu(fileName = "SingingUrnOmenData", menuName = "Data/Battle/Omens System/Omen Data/Sothis/SingingUrnOmenData")]
    public class SingingUrnOmenData : OmenData
    {
        [Header("Singing Urn Omen Data")]
        [SerializeField]
        private SothisOmensHandler sothisOmensHandler;
        [SerializeField]
        private ChantingEffect chantingEffect;

        public override void Initialize(OmenInstance omenInstance)
        {
            // Assignment replaces any delegate already in the slot. A sequence of 3 with
            // ActionValue 2 activates with 6.
            sothisOmensHandler.SingingUrnOmenAction = sequenceAmount =>
            {
                omenInstance.EnqueueOmenFeedbackAndPlay();

                // 2 frames are needed to wait for the other omens effects to add their own effects
                InvokeAlternatives.InvokeAfterMultipleFrames(
                    ReferenceSingleton<GalreNia.CoroutineHandler>.Instance, 2, 
                    new UnityAction(() => OmenLogic.ActivateOmen(null, sequenceAmount * ActionValue)));
            };
        }

        public override void OmenRemoved()
        {
            sothisOmensHandler.SingingUrnOmenAction = null;
        }

        public override string OmenConvertedDescription()
        {
            // The battle-action text is trimmed except in Japanese, Korean and Traditional
            // Chinese, then paired with the you-have phrase naming the chanting effect.
            string conditionAndResult = localizationManager.GetLocalizedForEach().Smart(
                LanguagesIndexes.RemoveLastIfNotJapaneseNorKoreanNorTraditionalChinese(GetOmenConvertedDescriptionBattleAction()), 
                localizationManager.GetLocalizedEffectYouHave().Smart(chantingEffect.GetEffectName()));
            // The combined clause fills the raw description template.
            return GetOmenRawLocalizedDescription().Smart(conditionAndResult);
        }
    }
}
