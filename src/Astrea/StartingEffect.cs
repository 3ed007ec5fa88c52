/*
 * Pairs an effect with the amount a unit starts with. The copy constructor gives a separate
 * instance sharing the same Effect, so IncreaseEffectAmount on the copy leaves the source amount
 * unchanged.
 */
using System;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// An effect and the amount a unit starts with (characters, sentinel levels, enemies,
    /// blessings).
    /// </summary>
    [Serializable]
    public class StartingEffect
    {
        [SerializeField] private Effect effect;
        [SerializeField] private int effectAmount;

        public Effect Effect => effect;
        public int EffectAmount => effectAmount;

        public StartingEffect(Effect effect, int effectAmount)
        {
            this.effect = effect;
            this.effectAmount = effectAmount;
        }

        public StartingEffect(StartingEffect startingEffect)
        {
            effect = startingEffect.effect;
            effectAmount = startingEffect.effectAmount;
        }

        /// <summary>
        /// No bound is applied, so a negative amount lowers the total and can take it below zero.
        /// </summary>
        public void IncreaseEffectAmount(int amount)
        {
            effectAmount += amount;
        }
    }
}
