/*
 * When the inherited start-of-battle activation fires, raises an Orion orbs initialization event
 * instead of applying a battle action. The configured star abilities are exposed read-only to
 * other code.
 */
using UnityEngine;
using GalreNia.Events;

namespace Astrea
{
    [CreateAssetMenu(fileName = "AquarianOrbsOmenData", menuName = "Data/Battle/Omens System/Omen Data/Orion/AquarianOrbs Omen Data")]
    public class AquarianOrbsOmenData : OnStartOfBattleOmenData
    {
        [Header("Aquarian Orbs")]
        [SerializeField]
        private VoidEvent OnInitializeOrionOrbs;
        [SerializeField]
        private StarAbility[] starAbilities;

        public StarAbility[] StarAbilities => starAbilities;

        /// <summary>
        /// Replaces the base activation completely, so no battle action or value is applied here
        /// and the target is ignored.
        /// </summary>
        public override void ActivateOmen(GameObject target = null)
        {
            OnInitializeOrionOrbs.Raise();
        }
    }
}
