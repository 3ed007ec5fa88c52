/*
 * Start-of-battle omen that sets the player's maximum hearts through an int event while it is
 * held. Removal restores the current character's starting hearts. It appends a heart chant line to
 * the base description.
 */
using GalreNia.Events;
using GalreNia.Variables;
using UnityEngine;
using UnityEngine.Localization;

namespace Astrea
{
    [CreateAssetMenuAttribute(fileName = "ModifyHeartWithEffectOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/ModifyHeartWithEffectOmenData")]
    public class ModifyHeartWithEffectOmenData : OnStartOfBattleOmenData
    {
        [Header("ModifyHeartWithEffect Omen")] 
        [SerializeField] private IntEvent OnModifyMaxHearts;
        [SerializeField] private int heartsAmount;
        [SerializeField] private PlayerData playerData;

        private const string modifyHeartChantID = "ModifyHeartChant";
        public string ModifyHeartChantID => modifyHeartChantID;

        public override void Initialize(OmenInstance omenInstance)
        {
            omenInstance.EnqueueOmenFeedbackAndPlay();
            // Raised before base.Initialize, so the heart change happens ahead of the base
            // start-of-battle setup.
            OnModifyMaxHearts.Raise(heartsAmount);
            base.Initialize(omenInstance);
        }

        public override void OmenRemoved()
        {
            base.OmenRemoved();
            // Restores the character's StartingHearts rather than a remembered previous maximum,
            // so any other change made to max hearts is reset as well.
            OnModifyMaxHearts.Raise(playerData.CurrentCharacter.StartingHearts);
        }

        public override string OmenConvertedDescription()
        {
            return base.OmenConvertedDescription() 
            + "\n" + GetModifyHeartsChantLocalizedDescription();
        }

        /// <summary>
        /// Public so other omens can reuse the same chant text; UncannyCandleOmenData calls it
        /// through a reference to this asset.
        /// </summary>
        public string GetModifyHeartsChantLocalizedDescription()
        {
            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(modifyHeartChantID);
        }
    }
}
