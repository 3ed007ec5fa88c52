/*
 * Cellarius effect whose description ignores the amount and is built from the linked sharpen fin
 * action. It uses the action's trigger count, its empower action's text for a value of 1 with the
 * first letter lowercased and the last character trimmed, and the lose-all text for its fin
 * effect.
 */
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenuAttribute(fileName = "SharpenFinEffect", menuName = "Data/Battle/Effects/Cellarius/SharpenFin Effect")]
    public class SharpenFinEffect : Effect
    {
        [Header("Sharpen Fin Action")]
        [SerializeField]
        private BattleActions.SharpenFinAction sharpenFinAction;

        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            string modifyEffectAmount = sharpenFinAction.EmpowerAction.GetActionDescription(1).LowercaseFirst().RemoveLast();
            return Smart.Format(GetLocalizedDescription(), sharpenFinAction.SharpenFinAmountToTrigger, modifyEffectAmount, localizationManager.GetLocalizedLoseAllEffect(sharpenFinAction.SharpenFinEffect).LowercaseFirst());
        }
    }
}
