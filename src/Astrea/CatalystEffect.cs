/*
 * When triggered, gives the owner stacks of gainAstriumAction's effect equal to this effect's
 * amount, and describes this as a "when triggered" line plus a line showing MaxEffectAmount.
 */
using DG.Tweening;

using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "CatalystEffect", menuName = "Data/Battle/Effects/Orion/Catalyst Effect")]
    public class CatalystEffect : Effect
    {
        [SerializeField] PlayerEffectsList playerEffectsList;
        [SerializeField] BattleActions.DefaultEffectAction gainAstriumAction;

        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            // NO_VALUE is turned into -1 before the action builds its text. The action text is
            // lowercased at the start so it reads mid-sentence.
            return Smart.Format(localizationManager.GetLocalizedWhenTriggered(), playerEffectsList.AstriumEffect.GetEffectName(), gainAstriumAction.GetActionDescription(amount == EffectsValues.NO_VALUE ? -1 : amount).LowercaseFirst()) + AppendedDescription() + "\n" + Smart.Format(localizationManager.GetLocalizedString("Max"), MaxEffectAmount);
        }

        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            // The cast does not change this effect's own stack count, so the amount is returned
            // unchanged.
            effectOwner.GetComponent<PlayerEffects>().AddEffect(gainAstriumAction.Effect, effectAmount, true, true, null, true, -1);

            return effectAmount;
        }
    }
}
