/*
 * Cellarius effect that, on each activation, reduces the owner's empower effect by the effect
 * amount, then casts the doom action on the owner for that same amount, and returns the amount
 * unchanged.
 */
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenuAttribute(fileName = "SunkenCurseEffect", menuName = "Data/Battle/Effects/Cellarius/SunkenCurse Effect")]
    public class SunkenCurseEffect : Effect
    {
        [SerializeField]
        private Effect empowerEffect;
        [SerializeField]
        private BattleActions.DefaultEffectAction doomAction;

        protected override string GetEffectDescriptionWithAmount(int amount, GameObject effectOwner)
        {
            // The text follows the activation order: an end-of-turn clause, the doom action, then
            // the empower decrease, all with the same amount.
            return Smart.Format(GetLocalizedDescription(), localizationManager.GetLocalizedAtTheEndOfYourTurn(false), doomAction.GetActionDescription(amount).LowercaseFirst().RemoveLast(), localizationManager.GetLocalizedDecreaseEffect(empowerEffect, amount, false).LowercaseFirst());
        }

        public override int ActivateEffect(int amount, GameObject effectOwner)
        {
            effectOwner.GetComponent<UnitEffects>().DecreaseEffect(empowerEffect, amount);
            doomAction.CastTargetAmount(effectOwner, amount);

            return amount;
        }
    }
}
