/*
 * Casts two configured actions on the same target, in order, first then second. Each action can
 * take the incoming amount or its own fixed override. Casting can be gated by an optional star
 * requirement. The description flags are only exposed through properties for other code to read.
 */
using UnityEngine;
using NaughtyAttributes;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "GainTwoEffectsAction", menuName = "Data/Battle/Battle Actions/Any/GainTwoEffects Action")]
    public class GainTwoEffectsAction : BattleAction
    {
        [Header("Gain Two Effects Action")]
        [SerializeField] private BattleAction firstEffectAction;
        [SerializeField] private bool overrideFirstEffectAmount;
        [SerializeField, ShowIf("overrideFirstEffectAmount")] private int firstEffectAmountToOverride;
        [SerializeField] private BattleAction secondEffectAction;
        [SerializeField] private bool overrideSecondEffectAmount;
        [SerializeField, ShowIf("overrideSecondEffectAmount")] private int secondEffectAmountToOverride;
        [SerializeField] private bool useEffectDescription;
        [SerializeField] private bool putFirstAndSecondDescriptionInTheSameLine;
        [Header("Orion")]
        [SerializeField] private bool enableStarRequirement;
        [SerializeField, ShowIf("enableStarRequirement")] private StarRequirementAction starRequirementAction;

        public BattleAction FirstEffectAction => firstEffectAction;
        public bool OverrideFirstEffectAmount => overrideFirstEffectAmount;
        public int FirstEffectAmountToOverride => firstEffectAmountToOverride;
        public BattleAction SecondEffectAction => secondEffectAction;
        public bool OverrideSecondEffectAmount => overrideSecondEffectAmount;
        public int SecondEffectAmountToOverride => secondEffectAmountToOverride;
        public bool UseEffectDescription => useEffectDescription;
        public bool PutFirstAndSecondDescriptionInTheSameLine => putFirstAndSecondDescriptionInTheSameLine;
        public bool EnableStarRequirement => enableStarRequirement;
        public StarRequirementAction StarRequirementAction => starRequirementAction;

        public override bool CheckConditionToBeCasted(int actionValue)
        {
            bool canBeCasted = true;
            // Without the star requirement enabled, the cast is always allowed.
            if (enableStarRequirement)
                canBeCasted = starRequirementAction.CheckConditionToBeCasted(actionValue);

            return canBeCasted;
        }

        public override void CastTargetAmount(GameObject target, int amount, GameObject source)
        {
            // Example: an incoming amount of 3 with only the first override set to 1 casts the
            // first action with 1 and the second with 3.
            if (overrideFirstEffectAmount)
                firstEffectAction.CastTargetAmount(target, firstEffectAmountToOverride, source);
            else
                firstEffectAction.CastTargetAmount(target, amount, source);

            // The second cast starts only after the first call returns; any delays queued by the
            // first are not awaited.
            if (overrideSecondEffectAmount)
                secondEffectAction.CastTargetAmount(target, secondEffectAmountToOverride, source);
            else
                secondEffectAction.CastTargetAmount(target, amount, source);
        }
    }
}
