/*
 * Corruption effect that can multiply an amount of corruption by a fixed factor.
 * GetCorruptionAmount rolls the chance; on success it marks the effect active on the unit, plays
 * its VFX and SFX, and returns the multiplied amount, and otherwise it returns the input
 * unchanged. Descriptions format the localized text with the amount and the multiplier.
 */
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea {
    [CreateAssetMenu(fileName = "CorruptedCriticalEffect", menuName = "Data/Battle/Effects/Enemy/CorruptedCritical Effect")]
    public class CorruptedCriticalEffect : Effect
    {
        [Header("Critical Multiplier")]
        [SerializeField] private int criticalMultiplierAmount;
        [SerializeField] private MapHandler mapHandler;

        /// <summary>
        /// In the main menu or a boss battle the fixed CorruptedCriticalAstrea_D text is used;
        /// otherwise the key is the effect ID plus _D.
        /// </summary>
        protected override string GetLocalizedDescription()
        {
            if (GameScenesUtils.IsMainMenu())
            {
                return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("CorruptedCriticalAstrea_D");
            }
            if (this.mapHandler.BossBattle)
            {
                return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("CorruptedCriticalAstrea_D");
            }
            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(EffectID + "_D");
        }

        protected override string GetEffectDescriptionWithAmountReplacedWithX(string localizedDescription, int amount, GameObject effectOwner)
        {
            return GetEffectDescriptionWithAmountReplacedWithX(localizedDescription, GetNumberToReplaceWithX(), criticalMultiplierAmount);
        }

        protected override string GetEffectDescriptionWithAmount(int amount, GameObject effectOwner)
        {
            return Smart.Format(GetLocalizedDescription(), amount, criticalMultiplierAmount);
        }

        /// <summary>
        /// Returns 0 when the target's corruption is already defeated, so nothing more is applied;
        /// e.g. with a multiplier of 3, a successful roll turns 4 into 12.
        /// </summary>
        public int GetCorruptionAmount(int chanceAmount, int corruptionAmount, UnitEffects unitEffects)
        {
            if(unitEffects.GetComponent<CorruptionStats>().IsDefeated())
            {
                return 0;
            }
            if (RandomUtilities.RandomChance(chanceAmount))
            {
                unitEffects.IsEffectActive(this, true, true);
                SpawnVFX(GetVFXOwnerPosition(unitEffects.gameObject), 3f);
                if (IsVFXEnabled())
                {
                    PlayEffectActivationSFX();
                }
                return GetCriticalCorruption(corruptionAmount);
            }
            return corruptionAmount;
        }

        private int GetCriticalCorruption(int amount)
        {
            return amount * criticalMultiplierAmount;
        }
    }
}
