/*
 * Freezes enemies by handing single and area casts straight to a configured effect action. That
 * action does the effect application and the state switches. All other behaviour comes from
 * StarRequirementAction.
 */
using UnityEngine;
using NaughtyAttributes;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "FreezeEnemyAction", menuName = "Data/Battle/Battle Actions/Orion/Freeze Enemy Action")]
    public class FreezeEnemyAction : StarRequirementAction
    {
        [Header("Freeze Default Effect Action")]
        [SerializeField] private DefaultEffectAction freezeDefaultEffectAction;

        public override void CastTargetAmount(GameObject corruptedAnimal, int amount, GameObject source)
        {
            freezeDefaultEffectAction.CastTargetAmount(corruptedAnimal, amount, source);
        }

        public override void AreaCastTargetAmount(System.Collections.Generic.List<GameObject> targets, int amount, GameObject source)
        {
            freezeDefaultEffectAction.AreaCastTargetAmount(targets, amount, source);
        }
    }
}
