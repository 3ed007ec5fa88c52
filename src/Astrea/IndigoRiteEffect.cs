/*
 * Cellarius effect whose description ignores the amount and fills the localized text with the
 * string looked up from the linked Indigo Rite action's base ID.
 */
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "Indigo Rite", menuName = "Data/Battle/Effects/Cellarius/Indigo Rite Effect")]
    public class IndigoRiteEffect : Effect
    {
        [SerializeField]
        private BattleActions.IndigoRiteAction indigoRiteAction;

        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            return Smart.Format(GetLocalizedDescription(), localizationManager.GetLocalizedString(indigoRiteAction.IndigoRiteBaseID));
        }
    }
}
