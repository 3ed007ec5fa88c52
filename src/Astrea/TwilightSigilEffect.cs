/*
 * Purifies every active unit that carries this effect, once per converted die, using that unit's
 * own stack of the effect as the purify amount.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "TwilightSigilEffect", menuName = "Data/Battle/Effects/Moonie/TwilightSigil Effect")]
    public class TwilightSigilEffect : Effect
    {
        [Header("Action Specifics")]
        [SerializeField] private CurrentActiveUnits currentActiveUnits;

        protected override string GetEffectDescriptionWithAmount(int amount, GameObject effectOwner)
        {
            // The amount appears as the owner-receive text, which is inserted into the localized
            // template.
            string woundAmount = localizationManager.GetLocalizedEffectOwnerReceiveFormatted(true, amount);
            
            return Smart.Format(GetLocalizedDescription(), woundAmount);
        }

        public void Activate(int diceConvertedAmount)
        {
            List<GameObject> corruptedAnimals = currentActiveUnits.GetCurrentActiveUnits();

            for (int i = 0; i < corruptedAnimals.Count; i++)
            {
                int activeAmount = corruptedAnimals[i].GetComponent<UnitEffects>().IsEffectActiveGetAmount(this, true);

                if (activeAmount > 0)
                {
                    CorruptionStats corruptionStats = corruptedAnimals[i].GetComponent<CorruptionStats>();
                    
                    // Purify runs diceConvertedAmount separate times rather than once with a
                    // multiplied amount; for example, 3 dice and a stack of 4 give three purifies
                    // of 4.
                    for (int countBonus = 0; countBonus < diceConvertedAmount; countBonus++)
                    {
                        corruptionStats.Purify(activeAmount);
                    }
                }
            }
        }
    }
}
