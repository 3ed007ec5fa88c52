using System;
using UnityEngine;

namespace Astrea.BattleActions
{
    /// <summary>
    /// Base of the Sothis actions whose effect depends on how much soul heat there is. With enough
    /// soul heat the first action runs and the soul heat is spent; with some but not enough the
    /// second runs; with none the third runs (the second when there is no third). Distortion
    /// Hieroglyph stacks count as soul heat and pay what the soul heat does not cover.
    /// </summary>
    public abstract class MultipleSoulHeatTierAction : BattleAction
    {
        [Header("Soul Heat")]
        [SerializeField] protected SoulHeat soulHeat;
        /// <summary>
        /// Soul heat needed for the first action when the cast has no soul heat amount of its own.
        /// </summary>
        [SerializeField] private int firstTierSoulHeat = 1;
        [SerializeField] protected bool resetSoulHeatAfterUse;

        [Header("Battle Actions")]
        [SerializeField] protected BattleAction battleAction;
        [SerializeField] protected BattleAction secondBattleAction;
        [SerializeField] protected int secondActionValue;

        [Header("Effects")]
        [SerializeField] private PlayerEffectsList playerEffectsList;

        public BattleAction BattleAction => battleAction;

        private PlayerEffects playerEffects => ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<PlayerEffects>();

        /// <summary>
        /// Castable when the first action can be paid for, or when a second action exists to fall
        /// back on.
        /// </summary>
        public override bool CheckConditionToBeCasted(bool playerHand, DiceOwnerEnum diceOwnerEnum)
        {
            return GetSoulHeatAmountToUse() >= firstTierSoulHeat || secondBattleAction != null;
        }

        /// <summary>
        /// Soul heat plus Distortion Hieroglyph stacks.
        /// </summary>
        public int GetSoulHeatAmountToUse(bool activateFeedback = false)
        {
            return soulHeat.SoulHeatCounter + playerEffects.IsEffectActiveGetAmount(playerEffectsList.DistortionHieroglyph, activateFeedback);
        }

        /// <summary>
        /// Tiers against the fixed firstTierSoulHeat.
        /// </summary>
        protected void CastMultipleSoulHeatTierAction(Action firstAction, Action secondAction, Action thirdAction, GameObject source)
        {
            CastTier(firstTierSoulHeat, firstAction, secondAction, thirdAction);
        }

        /// <summary>
        /// Tiers against amount, the value of the face: a 3 needs 3 soul heat for the first action.
        /// </summary>
        public void CastMultipleSoulHeatTierFirstActionSoulHeatVariableAction(Action firstAction, Action secondAction = null, Action thirdAction = null, int amount = 0, GameObject source = null)
        {
            CastTier(amount, firstAction, secondAction, thirdAction);
        }

        private void CastTier(int soulHeatNeeded, Action firstAction, Action secondAction, Action thirdAction)
        {
            int soulHeatAmountToUse = GetSoulHeatAmountToUse();

            if (soulHeatAmountToUse >= soulHeatNeeded)
            {
                SpendSoulHeat(soulHeatNeeded);
                firstAction?.Invoke();
            }
            else if (soulHeatAmountToUse > 0 || thirdAction == null)
            {
                secondAction?.Invoke();
            }
            else
            {
                thirdAction.Invoke();
            }
        }

        /// <summary>
        /// Soul heat is spent first, Distortion Hieroglyph stacks pay the rest. With
        /// resetSoulHeatAfterUse the gauge is emptied whatever the cost.
        /// </summary>
        private void SpendSoulHeat(int amount)
        {
            int fromSoulHeat = Mathf.Min(amount, soulHeat.SoulHeatCounter);
            int fromDistortionHieroglyph = amount - fromSoulHeat;

            if (fromDistortionHieroglyph > 0)
            {
                playerEffects.IsEffectActiveAndDecreaseEffect(playerEffectsList.DistortionHieroglyph, fromDistortionHieroglyph);
            }

            if (resetSoulHeatAfterUse)
            {
                soulHeat.ResetSoulHeat();
            }
            else if (fromSoulHeat > 0)
            {
                soulHeat.ModifySoulHeat(-fromSoulHeat);
            }
        }
    }
}
