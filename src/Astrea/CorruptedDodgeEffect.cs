/*
 * Enemy dodge effect that may purify a hit from a non-enemy source. On a successful chance roll it
 * gives the unit the corrupted critical effect, fires the corrupted riposte back at the source,
 * and lowers its own amount by 25. Initialize records the starting amount, and each later
 * activation adds back whatever has been lost, so the dodge amount is refilled between uses. The
 * description shows the amount, the decrease, the critical effect name and amount, and the
 * starting amount.
 */
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea {
    [CreateAssetMenu(fileName = "CorruptedDodgeEffect", menuName = "Data/Battle/Effects/Enemy/CorruptedDodge Effect")]
    public class CorruptedDodgeEffect : Effect
    {
        [Header("Counter Effects")]
        [SerializeField] private CorruptedRiposteEffect corruptedRiposteEffect;
        [SerializeField] private CorruptedCriticalEffect corruptedCriticalEffect;
        [SerializeField] private int corruptedCriticalEffectAmount;
        [SerializeField] private int decreaseCorruptedDodgeAmount;
        /// <summary>
        /// Amount recorded at Initialize; ActivateEffect refills toward it.
        /// </summary>
        [System.NonSerialized] private int startingAmount;

        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            return Smart.Format(GetLocalizedDescription(), amount, localizationManager.GetLocalizedThenDecreaseEffect(this, decreaseCorruptedDodgeAmount).RemoveLast(),  corruptedCriticalEffect.GetEffectName(), corruptedCriticalEffectAmount, localizationManager.GetLocalizedAtTheEndOfEnemiesTurn(), startingAmount) + AppendedDescription();
        }

        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            this.hideEffectValue = false;
            this.startingAmount = effectAmount;
        }
        
        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            this.hideEffectValue = false;
            // Adds back the shortfall, e.g. starting 50 and current 25 adds 25; nothing is added
            // when the amount is at or above the start.
            if(startingAmount - effectAmount > 0)
            {
                effectOwner.GetComponent<UnitEffects>().AddEffect(this, startingAmount - effectAmount, false, false);
            }
            Debug.Log("DODGE PURIFY************" + effectOwner.GetComponent<UnitEffects>().IsEffectActiveGetAmount(this, false));
            return effectAmount;
        }

        protected override string GetEffectDescriptionWithAmountReplacedWithX(string localizedDescription, int amount, GameObject effectOwner)
        {
            return GetEffectDescriptionWithAmountReplacedWithX(localizedDescription, GetNumberToReplaceWithX(), corruptedCriticalEffectAmount);
        }

        protected override string GetEffectDescriptionWithAmount(int amount, GameObject effectOwner)
        {
            return Smart.Format(GetLocalizedDescription(), amount, corruptedCriticalEffectAmount);
        }

        /// <summary>
        /// Returns true only when the dodge fired; a null source, or one the battle handler reports
        /// as an enemy, never triggers it.
        /// </summary>
        public bool CheckDodgePurify(int chanceAmount, UnitEffects unitEffects, GameObject source)
        {
            if(source == null || ReferenceSingleton<BattleHandler>.Instance.IsSourceEnemy(source))
            {
                return false;
            }
            if (RandomUtilities.RandomChance(chanceAmount))
            {
                DodgeTriggered(unitEffects, source);
                // A chance of exactly 25 hides the displayed value; Initialize and ActivateEffect
                // set it visible again.
                if(chanceAmount == 25)
                {
                    this.hideEffectValue = true;
                }
                unitEffects.IsEffectActiveAndDecreaseEffect(this, 25, true, false);
                SpawnVFX(GetVFXOwnerPosition(unitEffects.gameObject), 2f);
                if (IsVFXEnabled())
                {
                    PlayEffectActivationSFX();
                }
                return true;              
            }
            return false;
        }

        public void DodgeTriggered(UnitEffects unitEffects, GameObject source)
        {
            // The critical effect and the riposte happen only while the unit has corruption above
            // zero; the riposte targets the dodged source.
            if(unitEffects.GetComponent<CorruptionStats>().CurrentCorruption > 0)
            {
                unitEffects.AddEffect(corruptedCriticalEffect, corruptedCriticalEffectAmount, true, true);
                unitEffects.IsEffectActiveWithActivationWithSource(corruptedRiposteEffect, source);
            }
        }
    }
    
}
