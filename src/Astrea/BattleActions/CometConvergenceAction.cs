/*
 * Lets this purify action be cast only while the referenced star ability is the configured one.
 * Each cast first activates an omen with a configured dust action and amount. It then purifies
 * using the number of cosmic orbs the player's dice holder reports as cast.
 */
using UnityEngine;
using Astrea;
using Dices;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "CometConvergenceAction", menuName = "Data/Battle/Battle Actions/Orion/CometConvergence Action")]
    public class CometConvergenceAction : PurifyCounterBasedAction
    {
        [Header("Cosmic Dust Action")]
        [SerializeField] private DefaultEffectAction cosmicDustAction;
        [SerializeField] private int cosmicDustAmount;

        [SerializeField] private OmenLogic omenLogic;

        [Header("Star Ability")]
        [SerializeField] protected StarAbilityReference starAbilityReference;
        [SerializeField] protected StarAbility starAbilityToUse;

        public DefaultEffectAction CosmicDustAction => cosmicDustAction;
        public int CosmicDustAmount => cosmicDustAmount;

        public override bool CheckConditionToBeCasted(int actionValue)
        {
            // The action value is ignored; only the star ability match decides castability.
            return starAbilityReference.Value == starAbilityToUse;
        }

        public override int PurifyCounter(bool checkConditionToBeCastedOrPreview)
        {
            return playerDiceHolder.CosmicOrbCastedAmount;
        }

        /// <summary>
        /// The omen fires on every cast, but the base purify runs only for a positive counter, so
        /// with 0 orbs cast only the omen happens.
        /// </summary>
        public override void CastTargetAmount(GameObject target, int amount, GameObject source)
        {
            omenLogic.ActivateOmen(cosmicDustAction, cosmicDustAmount);

            if(PurifyCounter(false) > 0)
                base.CastTargetAmount(target, amount, source);
        }
    }
}
