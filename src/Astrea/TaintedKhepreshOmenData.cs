/*
 * Tainted Khepresh combines start-of-battle base behaviour with a Sothis handler slot whose
 * delegate only plays the omen's feedback. Initialize sets the slot before calling the base, and
 * OmenRemoved clears it before the base removal.
 */
using UnityEngine;
using UnityEngine.Localization;

namespace Astrea
{
    [CreateAssetMenu(fileName = "TaintedKhepreshOmenData", menuName = "Data/Battle/Omens System/Omen Data/Sothis/TaintedKhepreshOmenData")]
    public class TaintedKhepreshOmenData : OnStartOfBattleOmenData
    {
        [Header("Tainted Khepresh Omen")]
        [SerializeField]
        private SothisOmensHandler sothisOmensHandler;
        public override void Initialize(OmenInstance omenInstance)
        {
            sothisOmensHandler.TaintedKhepreshOmenAction = () =>
            {
                omenInstance.EnqueueOmenFeedbackAndPlay();
            };
            base.Initialize(omenInstance);
        }

        public override void OmenRemoved()
        {
            sothisOmensHandler.TaintedKhepreshOmenAction = null;
            base.OmenRemoved();
        }

        public override string OmenConvertedDescription()
        {
            string triggerDescription = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedAtTheEndOfYourTurn(false).LowercaseFirst().RemoveLast();
            // The end-of-turn phrase is lowercased and trimmed to fit inside the raw description.
            // The base description follows on a new line.
            return GetOmenRawLocalizedDescription().Smart(triggerDescription) + "\n" +
                base.OmenConvertedDescription();
        }
    }
}
