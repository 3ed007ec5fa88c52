/*
 * A star ability whose action and value depend on a constellation flag and an omen. With
 * evilConstellation set, it uses its own battleAction and actionValue. Otherwise, an active
 * crystallized memory omen replaces both with the omen data's purify-with-bad-effect action and
 * PurifyAmount. Outside evil mode, activation notifies the omen handler before the inherited
 * activation, and leaving the star notifies it again.
 */
using NaughtyAttributes;

using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "KarmicOrbStarAbility", menuName = "Data/Battle/Effects/Orion/KarmicOrb Star Ability")]
    public class KarmicOrbStarAbility : ActivateStarAbility
    {
        [Header("Debt Star Enhancer")]
        [SerializeField] OrionOmensHandler orionOmensHandler;
        /// <summary>
        /// Hidden when evilConstellation is set, because every method checks that flag before
        /// reading this field.
        /// </summary>
        [SerializeField, HideIf("evilConstellation")] CrystallizedMemoryOmenData crystallizedMemoryOmenData;

        public override string GetLocalizedDescription()
        {
            return GetLocalizedDescriptionWithCastOrb(GetLocalizedDescriptionWithModifications());
        }

        private string GetLocalizedDescriptionWithModifications()
        {
            // The evil flag is checked first, so the omen handler and omen data are never read in
            // evil mode.
            if (evilConstellation) 
            {
                return battleAction.GetActionDescription(actionValue);
            }
            else
            {
                if (orionOmensHandler.CrystallizedMemoryOmenActive)
                {
                    // The description uses PurifyAmount in place of actionValue, matching
                    // GetModifiedActionValue.
                    return crystallizedMemoryOmenData.PurifyWithBadEffectAction.GetActionDescription(crystallizedMemoryOmenData.PurifyAmount);
                }
                else
                {
                    return battleAction.GetActionDescription(actionValue);
                }
            }
        }

        protected override int GetModifiedActionValue()
        {
            if (evilConstellation)
            {
                return actionValue;
            }
            else if (orionOmensHandler.CrystallizedMemoryOmenActive)
            {
                return crystallizedMemoryOmenData.PurifyAmount;
            }
            else
            {
                return actionValue;
            }
        }

        protected override BattleActions.BattleAction GetBattleAction()
        {
            if (evilConstellation)
            {
                return battleAction;
            }
            else if (orionOmensHandler.CrystallizedMemoryOmenActive)
            {
                return crystallizedMemoryOmenData.PurifyWithBadEffectAction;
            }
            else
            {
                return battleAction;
            }
        }

        public override void OnActivateStarAbility()
        {
            if (!evilConstellation)
            {
                // Runs before the inherited activation.
                orionOmensHandler.OnActivateMirrorOfThoughtOmen();
            }
            base.OnActivateStarAbility();
        }

        public override void OnExitingStar()
        {
            // Outside evil mode, the omen handler is told the Karmic Orb is being left.
            if (!evilConstellation)
            {
                orionOmensHandler.OnDeactivatingKarmicOrbActivateMirrorOfThoughtOmen();
            }
        }
    }
}
