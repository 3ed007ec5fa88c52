/*
 * Casts only when the knowledge orb is the active star ability, using the valueless Cast and then
 * moving orbs. With any other orb the call does nothing, and the amount is never used.
 */
using UnityEngine;
using Astrea.GameElements;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "InfusionPactAction", menuName = "Data/Battle/Battle Actions/Orion/InfusionPact Action")]
    public class InfusionPactAction : MultiStarAction
    {
        public override void CastAmount(int amount, GameObject source)
        {
            if (starAbilityReference.Value == knowledgeOrbStarAbility)
            {
                GetBattleAction().Cast(source);
                CheckMoveOrb();
            }
        }
    }
}
