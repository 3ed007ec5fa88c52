/*
 * Wraps another effect, heveliusLinkEffect, and forwards each lifecycle call to it: initialize,
 * increase, decrease, activate, activate-with-source and remove. A BoostHeveliusHeveliusLinkEffect
 * instance skips every forward. Initialize and EffectIncreased also check the mechanic-integration
 * achievement after forwarding. The description is the wrapped effect's description plus the
 * stay-active note and any appended text; the boost subclass replaces it with its own.
 */
using GalreNia;
using UnityEngine;
using UnityEngine.Localization;

namespace Astrea
{
    [CreateAssetMenu(fileName = "HeveliusHeveliusLinkEffect", menuName = "Data/Battle/Effects/Hevelius/HeveliusHeveliusLink Effect")]
    public class HeveliusHeveliusLinkEffect : Effect
    {
        //Basically the same as HeveliusLink, but this shouldn't activate another HeveliusLinks (so we can't use it while we have HeveliusLinks)
        private const string linkEffectStayActiveID = "LinkEffectStayActive"; //Shown when you're trying to add more effects than you have active on this companion
        [Header("Link Effect")]
        [SerializeField] private Effect heveliusLinkEffect;
        
        [Header("Achievement")]
        [SerializeField] private AchievementData mechanicIntegrationAchievementData;
        [SerializeField] private BattleActions.LacertianBeamAction fusionBeamAction;

        /// <summary>
        /// Exposes the wrapped effect; HeveliusLinkEffect reads its name when building its own
        /// description.
        /// </summary>
        public Effect HeveliusLinkEffect => heveliusLinkEffect;

        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            return heveliusLinkEffect.GetEffectDescription(amount) + GetEffectStayActiveDescription() + AppendedDescription();
        }

        protected string GetEffectStayActiveDescription()
        {
            // The leading newline puts the note on its own line under the preceding description.
            return "\n" + localizationManager.GetLocalizedString(linkEffectStayActiveID);
        }

        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            if (this is not BoostHeveliusHeveliusLinkEffect)
            {
                heveliusLinkEffect.Initialize(effectAmount, effectOwner, source); //The class that inherits from this already cast the effect to player
            }
            
            CheckMechanicIntegrationAchievement();
        }

        private void CheckMechanicIntegrationAchievement()
        {
            // Unlocks only once. If the achievement is still locked, it unlocks when the fusion
            // beam's link count is at least twice the achievement's variable amount; for example,
            // a variable of 3 needs 6 links.
            if (!mechanicIntegrationAchievementData.IsUnlocked()) 
            {
                if (fusionBeamAction.GetLinkAmount() >= mechanicIntegrationAchievementData.AchievementVariableAmount * 2)
                {
                    mechanicIntegrationAchievementData.Unlock();
                }
            }
        }

        public override void EffectIncreased(int effectAmount, GameObject effectOwner, GameObject source)
        {
            if (this is not BoostHeveliusHeveliusLinkEffect)
            {
                heveliusLinkEffect.EffectIncreased(effectAmount, effectOwner, source);
            }
            
            CheckMechanicIntegrationAchievement();
        }

        public override void EffectDecreased(int effectAmount, GameObject effectOwner)
        {
            if (this is not BoostHeveliusHeveliusLinkEffect)
            {
                heveliusLinkEffect.EffectDecreased(effectAmount, effectOwner);
            }
        }

        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            if (this is not BoostHeveliusHeveliusLinkEffect)
            {
                // The wrapped effect's return value is discarded and effectAmount is returned, so
                // activation leaves this effect's own amount as it was.
                heveliusLinkEffect.ActivateEffect(effectAmount, effectOwner);
            }

            return effectAmount;
        }

        public override int ActivateEffectWithSource(int effectAmount, GameObject effectOwner, GameObject source)
        {
            if (this is not BoostHeveliusHeveliusLinkEffect)
            {
                // Same as ActivateEffect: the source is passed through and the amount comes back
                // unchanged.
                heveliusLinkEffect.ActivateEffectWithSource(effectAmount, effectOwner, source);
            }

            return effectAmount;
        }


        public override void RemoveEffect(int effectAmount, GameObject effectOwner)
        {
            if (this is not BoostHeveliusHeveliusLinkEffect)
            {
                heveliusLinkEffect.RemoveEffect(effectAmount, effectOwner);
            }
        }
    }
}
