/*
 * Chanting effect whose text joins three localized lines. Its removal fires the Singing Urn omen
 * with the removed amount, and it unlocks the royal choir achievement once a stack reaches the
 * achievement's amount.
 */
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    using UnityEngine;

    [CreateAssetMenu(fileName = "ChantingEffect", menuName = "Data/Battle/Effects/Sothis/Chanting Effect")]
    public class ChantingEffect : Effect
    {
        [Header("Sothis Omen")]
        [SerializeField] private SothisOmensHandler sothisOmensHandler;

        [Header("Achievement")]
        [SerializeField] private AchievementData royalChoirAchievementData;

        public string IfYouDealPurifyNotChantingLoseLocalized =>
            Smart.Format(
                localizationManager.GetLocalizedString("IfYouDealPurifyNotChantingLose"),
                localizationManager.GetLocalizedLoseAllEffect(this).LowercaseFirst());
        public string IncreasesChantingPurifyChanting =>
            localizationManager.GetLocalizedString("IncreasesChantingPurifyChanting");
        
        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            // The text shows one more than the stack, so an amount of 2 reads as 3; NO_VALUE
            // replaces it with the localized X.
            string localizedAmount = (amount + 1).ToString();
            if (amount == EffectsValues.NO_VALUE)
            {
                localizedAmount = localizationManager.GetLocalizedX();
            }
            
            return IncreasesChantingPurifyChanting + "\n" + Smart.Format(GetLocalizedDescription(),
                localizedAmount) + "\n" + IfYouDealPurifyNotChantingLoseLocalized;
        }

        public override void EffectIncreased(int effectAmount, GameObject effectOwner, GameObject source)
        {
            // Checked on every increase, so reaching the amount again after unlocking calls Unlock
            // again.
            if (effectAmount >= royalChoirAchievementData.AchievementVariableAmount)
            {
                royalChoirAchievementData.Unlock(true);
            }
        }

        public override void RemoveEffect(int effectAmount, GameObject effectOwner)
        {
            // Base removal runs first, then the omen receives the same effectAmount that was
            // passed in.
            base.RemoveEffect(effectAmount, effectOwner);

            sothisOmensHandler.ActivateSingingUrnOmen(effectAmount);
        }
    }
}
