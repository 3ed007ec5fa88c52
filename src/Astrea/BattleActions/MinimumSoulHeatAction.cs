using UnityEngine;

namespace Astrea.BattleActions
{
    /// <summary>
    /// Base of the Sothis actions that need a minimum soul heat to be cast. While Distortion
    /// Hieroglyph is active the minimum is not needed, and each cast takes that many stacks of it
    /// instead.
    /// </summary>
    public abstract class MinimumSoulHeatAction : BattleAction
    {
        [Header("Soul Heat")]
        [SerializeField] protected SoulHeat soulHeat;
        [SerializeField] protected bool resetSoulHeatAfterUse;
        [SerializeField] private int minSoulHeatToUse;

        [Header("Effects")]
        [SerializeField] private PlayerEffectsList playerEffectsList;

        public int MinSoulHeatToUse => minSoulHeatToUse;

        private PlayerEffects playerEffects => ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<PlayerEffects>();

        public override bool CheckConditionToBeCasted(bool playerHand, DiceOwnerEnum diceOwnerEnum)
        {
            return soulHeat.SoulHeatCounter >= minSoulHeatToUse || playerEffects.IsDistortionHieroglyphActive(false);
        }

        /// <summary>
        /// Does nothing when the effect is not active.
        /// </summary>
        protected void IsDistortionHieroglyphActiveDecreaseEffect(int amount)
        {
            if (playerEffects.IsDistortionHieroglyphActive(false))
            {
                playerEffects.IsEffectActiveAndDecreaseEffect(playerEffectsList.DistortionHieroglyph, amount);
            }
        }
    }
}
