/*
 * Base asset for the star abilities placed on orbs. It stores the ID, effects, tags and sprite,
 * builds localized names and requirement text from the ID, and can play a sound. The turn and orb
 * hooks are empty here, so subclasses override only the moments they react to;
 * ActivateStarAbility, for one, overrides entering and activation.
 */
namespace Astrea
{
    using GalreNia;
    using NaughtyAttributes;
    using FMODUnity;
    using UnityEngine;
    using UnityEngine.Localization;
    using UnityEngine.Localization.SmartFormat;

    public class StarAbility : ScriptableObject
    {
        private const string orbRequirementID = "OrbRequirement";

        [Header("Description ID")]
        [SerializeField] private string starAbilityID;

        [Header("Effects and Tags")]
        [SerializeField] private Effect[] effects;
        [SerializeField] private Tag[] tags;

        [Header("StarAbilityReference")]
        [SerializeField] private StarAbilityReference starAbilityReference;

        [Header("Sprite")]
        [SerializeField] private Sprite starAbilitySprite;
        
        [Header("SFX")]
        [HorizontalLine(2f, EColor.Black)]
        [SerializeField] private bool enableSFX = false;
        [ShowIf("enableSFX")][SerializeField] private EventReference actionSFX;

        public string StarAbilityID => starAbilityID;
        public Effect[] Effects => effects;
        public Tag[] Tags => tags;
        public Sprite StarAbilitySprite => starAbilitySprite;

        public string GetLocalizedName(bool addActiveOrb)
        {
            string nameWithModifiers = GetLocalizedNameWithoutModifiers();

            if (addActiveOrb)
            {
                // The active orb marker is added only when the shared reference currently points
                // at this very asset.
                if (starAbilityReference.Value == this)
                {
                    nameWithModifiers += ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("ActiveOrb");
                }
            }

            return nameWithModifiers;
        }

        public string GetLocalizedNameWithoutModifiers()
        {
            // Names are looked up under the ID with the suffix _N.
            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(starAbilityID + "_N");
        }

        public virtual string GetLocalizedDescription()
        {
            return "";
        }

        protected string GetCastOrbLocalizedDescription()
        {
            // Returns the format string, under its key as written, that subclasses fill with their
            // action text.
            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("CastOrbFormmat");
        }

        public virtual string GetLocalizedRequirement()
        {
            // The requirement format receives the name as its first argument and the raw ID as its
            // second.
            return Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(orbRequirementID),
                GetLocalizedNameWithoutModifiers(), starAbilityID);
        }

        public virtual void Initialize()
        {

        }

        public virtual void OnEnteringStar()
        {
            
        }

        public virtual void OnExitingStar()
        {
            
        }

        public virtual void OnEndTurnStarAbility()
        {
            
        }

        public virtual void OnStartTurnStarAbility()
        {
            
        }

        public virtual void OnActivateStarAbility()
        {
            
        }
        
        public void PlaySFX()
        {
            // Nothing plays unless enableSFX is set; the same flag controls whether actionSFX is
            // shown in the inspector.
            if (enableSFX)
            {
                ReferenceSingleton<SFXHandler>.Instance.PlaySFX(actionSFX);
            }
        }
        
    }
}
