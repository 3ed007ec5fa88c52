/*
 * Grants sands of time by checking every active unit for the relief effect and the affliction
 * effect. Each single effect found counts oneEffectSandsOfTimeAmount. A unit with both counts the
 * cast amount instead.
 */
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "SyphonHourglassAction", menuName = "Data/Battle/Battle Actions/Sothis/SyphonHourglass Action")]
    public class SyphonHourglassAction : GainSandsOfTimeBasedAction
    {
        [Header("Syphon Hourglass")]
        [SerializeField] private AfflictionReliefEffect reliefEffect;
        [SerializeField] private AfflictionReliefEffect afflictionEffect;
        [SerializeField] private CurrentActiveUnits currentActiveUnits;
        [SerializeField] private int oneEffectSandsOfTimeAmount;

        #region Getters / Setters

        public int OneEffectSandsOfTimeAmount { get => oneEffectSandsOfTimeAmount; }

        /// <summary>
        /// The base CastTarget passes no amount, so there a unit with both effects adds 0.
        /// </summary>
        public override int GetSandsOfTimeAmount(int amount = 0)
        {
            int totalAmount = 0;
            System.Collections.Generic.List<GameObject> currentActiveUnitsList = currentActiveUnits.GetCurrentActiveUnits();
            for (int i = 0; i < currentActiveUnitsList.Count; i++)
            {
                UnitEffects unitEffects = currentActiveUnitsList[i].GetComponent<UnitEffects>();
                int partialAmount = 0;
                if (unitEffects.IsEffectActive(reliefEffect, false, true))
                {
                    partialAmount += oneEffectSandsOfTimeAmount;
                }
                if (unitEffects.IsEffectActive(afflictionEffect, false, true))
                {
                    partialAmount += oneEffectSandsOfTimeAmount;
                }
                // Example with 2 per effect and amount 5: relief only adds 2, both add 5 instead
                // of 4, and neither adds 0. If oneEffectSandsOfTimeAmount is 0, this test matches
                // every unit, so each unit adds the amount.
                if (partialAmount == (oneEffectSandsOfTimeAmount * 2))
                {
                    partialAmount = amount;
                }

                totalAmount += partialAmount;
            }

            return totalAmount;
        }

        #endregion
    }
}
