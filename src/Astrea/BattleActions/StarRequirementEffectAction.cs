/*
 * A default effect action whose int-valued cast condition is delegated to a star requirement
 * action. The base class's companion check, on the other overload, is left untouched.
 */
using UnityEngine;
using NaughtyAttributes;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "StarRequirementEffectAction", menuName = "Data/Battle/Battle Actions/Orion/StarRequirementEffect Action")]
    public class StarRequirementEffectAction : DefaultEffectAction
    {
        [Header("Star Requirement")]
        [SerializeField] private StarRequirementAction starRequirementAction;

        public override bool CheckConditionToBeCasted(int actionValue)
        {
            return starRequirementAction.CheckConditionToBeCasted(actionValue);
        }
    }
}
