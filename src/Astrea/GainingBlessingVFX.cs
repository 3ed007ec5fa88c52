/*
 * Plays the effect for gaining an omen: it shows the omen's sprite, and the omen's tier decides
 * which of three particle groups is active and which sound plays. Every branch sets all three
 * groups, so a reused instance never keeps the previous omen's particles. The black hole tier has
 * its own sound, while the star tier and all other tiers share one.
 */
using FMODUnity;
using GalreNia;
using GalreNia.Attributes;
using GalreNia.Extensions;
using UnityEngine;

namespace Astrea
{
    public class GainingBlessingVFX : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField] private SpriteRenderer blessingSpriteRenderer;
        [SerializeField] private GameObject[] starBlessingParticles;
        [SerializeField] private GameObject[] blackHoleBlessingParticles;
        [SerializeField] private GameObject[] eventBlessingParticles;
        /// <summary>
        /// Tier assets are compared by reference against the omen's tier. Any tier equal to neither
        /// of them is treated as an event blessing.
        /// </summary>
        [SerializeField] private OmenTier blackHoleTier;
        [SerializeField] private OmenTier starBlessingTier;
        
        [Header("SFX")]
        [SerializeField] private EventReference gainStarBlessingAndEventSFX;
        [SerializeField] private EventReference gainBlackHoleBlessingSFX;
        
        public void Initialize(OmenData omenData)
        {
            blessingSpriteRenderer.sprite = omenData.OmenSprite;
            
            // This check comes first, so if both serialized tiers point to the same asset, the
            // black hole branch wins.
            if(omenData.OmenTier == blackHoleTier)
            {
                starBlessingParticles.InteractThroughItems((item) =>
                {
                    item.SetActive(false);
                });
                
                blackHoleBlessingParticles.InteractThroughItems((item) =>
                {
                    item.SetActive(true);
                });
                
                eventBlessingParticles.InteractThroughItems((item) =>
                {
                    item.SetActive(false);
                });
                
                ReferenceSingleton<SFXHandler>.Instance.PlaySFX(gainBlackHoleBlessingSFX);
            }
            else if(omenData.OmenTier == starBlessingTier)
            {
                starBlessingParticles.InteractThroughItems((item) =>
                {
                    item.SetActive(true);
                });
                
                blackHoleBlessingParticles.InteractThroughItems((item) =>
                {
                    item.SetActive(false);
                });
                
                eventBlessingParticles.InteractThroughItems((item) =>
                {
                    item.SetActive(false);
                });
                
                // Star and event blessings share this sound; only their particles differ.
                ReferenceSingleton<SFXHandler>.Instance.PlaySFX(gainStarBlessingAndEventSFX);
            }
            else
            {
                starBlessingParticles.InteractThroughItems((item) =>
                {
                    item.SetActive(false);
                });
                
                blackHoleBlessingParticles.InteractThroughItems((item) =>
                {
                    item.SetActive(false);
                });

                eventBlessingParticles.InteractThroughItems((item) =>
                {
                    item.SetActive(true);
                });
                
                ReferenceSingleton<SFXHandler>.Instance.PlaySFX(gainStarBlessingAndEventSFX);
            }
        }
    }
}
