using Astrea.BattleActions;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// A sentinel's skeleton: takes its animations from the sentinel data and plays the sentinel
    /// breaking. A broken sentinel leaves the active sentinels for the decayed ones until repaired.
    /// </summary>
    public class CompanionSpriteControl : SpriteControl
    {
        [Header("Sentinel")]
        [SerializeField] private CurrentCompanions currentCompanions;
        [SerializeField] private CompanionCorruptionStats companionCorruptionStats;
        [SerializeField] private CompanionEffects companionEffects;
        [SerializeField] private CompanionAbility companionAbility;

        private CompanionData companionData;

        /// <summary>
        /// Takes the sentinel's look from its data and spawns its skeleton.
        /// </summary>
        public void Initialize(CompanionData companionData)
        {
            this.companionData = companionData;
            animationData = companionData.AnimationData;
            enableUnitsMiscData = companionData.EnableUnitsMiscData;
            unitsMiscData = companionData.UnitsMiscData;
            InitializeSkeletonAndLight();
        }

        /// <summary>
        /// Brings a broken sentinel's skeleton back: spawned again at the sentinel, light reset.
        /// </summary>
        public void InitializeSkeletonAndLight()
        {
            SpawnSkeletonAnimation();
            skeletonTransform.position = transform.position;
            ResetOutlineBrightness();
            if (lightSprite != null)
            {
                lightSprite.color = Color.white;
            }
        }

        /// <summary>
        /// Only the breaking animation, with the breaking sound; the sentinel's state is left as
        /// it is.
        /// </summary>
        public void PlayReceiveFatalDamage()
        {
            CompanionInitializer companionInitializer = GetComponent<CompanionInitializer>();
            if (companionInitializer.CompanionSFXData)
            {
                ReferenceSingleton<SFXHandler>.Instance.PlaySFX(companionInitializer.CompanionSFXData.Breaking);
            }
            base.OnReceiveFatalDamage();
        }

        /// <summary>
        /// The sentinel breaks: after the breaking animation its break effects go off, its dice are
        /// put away and it moves from the active sentinels to the decayed ones.
        /// </summary>
        public override void OnReceiveFatalDamage()
        {
            PlayReceiveFatalDamage();
            float breakingDuration = GetAnimationDuration(AnimationType.Die);
            InvokeAlternatives.Invoke(this, breakingDuration, () => BreakSentinel());
        }

        /// <summary>
        /// A sentinel scrapped by an action breaks at once, with the action's scrapping effect.
        /// </summary>
        public void PlayReceiveFatalDamageInstantlyDefeatCompanionScrapping(CompanionScrappingAction companionScrappingAction)
        {
            companionScrappingAction.SpawnScrappingVFX(gameObject);
            PlayReceiveFatalDamage();
            BreakSentinel();
        }

        private void BreakSentinel()
        {
            companionEffects.ActivateAreaPurifyCorruptOnBreakEffects(false);
            companionAbility.StoreDice();

            if (currentCompanions.ActiveCompanions.Remove(gameObject))
            {
                currentCompanions.DecayedCompanions.Add(gameObject);
            }

            skeletonTransform.gameObject.SetActive(false);
            companionCorruptionStats.DisableAliveCompanion(false);
        }
    }
}
