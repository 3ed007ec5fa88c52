/*
 * Links a companion's effect to the player: while a companion holds this effect, the player holds
 * the paired HeveliusHeveliusLinkEffect. Initialize adds the paired effect to the player, lets the
 * omens handler react, and spawns at most one link VFX per companion, registered in VFXHandler.
 * EffectIncreased tops the player's amount up to a target: the incoming amount, or for stackable
 * links the sum across active companions. RemoveEffect drops the VFX once the companion has no
 * links left, then removes or decreases the player's effect depending on HideEffectValue.
 */
using System;
using GalreNia;
using System.Collections.Generic;
using System.Linq;
using GalreNia.EditorCustom.Attributes;
using GalreNia.Variables;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "HeveliusLinkEffect", menuName = "Data/Battle/Effects/Hevelius/HeveliusLink Effect")]
    public class HeveliusLinkEffect : Effect
    {
        private const string linkWhileSentinelActiveID = "LinkWhileSentinelActive";
        
        [Header("Possible Effects")]
        [SerializeField] private HeveliusHeveliusLinkEffect effect;

        [SerializeField] private GameObjectReference playerGameObjectReference;

        [SerializeField] private bool stackableEffects;

        [SerializeField] private CurrentCompanions currentCompanions;

        [SerializeField] private HeveliusOmensHandler heveliusOmensHandler;
        
        [Header("Corruption Increase")]
        [SerializeField] private bool increaseCorruptionReceived;
        public bool IncreaseCorruptionReceived => increaseCorruptionReceived;
        [SerializeField, ShowIf(nameof(increaseCorruptionReceived))] private Effect tormentEffect;
        [SerializeField, ShowIf(nameof(increaseCorruptionReceived))] private bool enableIncreaseCorruptionReceivedFixedAmount;
        public bool EnableIncreaseCorruptionReceivedFixedAmount => enableIncreaseCorruptionReceivedFixedAmount;
        [SerializeField, ShowIf(nameof(enableIncreaseCorruptionReceivedFixedAmount))] private int increaseCorruptionReceivedFixedAmount;
        public int IncreaseCorruptionReceivedFixedAmount => increaseCorruptionReceivedFixedAmount;
        /// <summary>
        /// When true, Initialize and the non-hidden branch of RemoveEffect pass false for feedback;
        /// EffectIncreased passes true regardless.
        /// </summary>
        [NonSerialized] public bool NoFeeback;

        protected string GetWhileThisSentinelIsActiveDescription()
        {
            return localizationManager.GetLocalizedString(linkWhileSentinelActiveID);
        }

        protected string GetIncreaseCorruptionReceivedDescription(int amount)
        {
            if (!increaseCorruptionReceived)
            {
                return "";
            }

            // The fixed amount wins when enabled; for example, fixed 2 with amount 5 describes a
            // torment of 2, otherwise 5.
            int incCorruptionAmount = enableIncreaseCorruptionReceivedFixedAmount ? increaseCorruptionReceivedFixedAmount : amount;
            string torment = "\n" + tormentEffect.GetEffectDescription(incCorruptionAmount);

            return torment;
        }

        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            string description = GetWhileThisSentinelIsActiveDescription();

            // NO_VALUE shows the amount as X, with the name of the effect the paired link wraps
            // passed as the extra argument.
            if (amount == EffectsValues.NO_VALUE)
            {
                description = GetEffectDescriptionWithAmountReplacedWithX(description, GetNumberToReplaceWithX(), effect.HeveliusLinkEffect.GetEffectName());
            }
            else
            {
                // The template receives the amount first and the wrapped effect's name second.
                description = Smart.Format(description, amount, effect.HeveliusLinkEffect.GetEffectName());
            }

            return description + GetIncreaseCorruptionReceivedDescription(amount) + AppendedDescription();
        }
        
        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            playerGameObjectReference.value.GetComponent<UnitEffects>()
                .AddEffect(effect, effectAmount, !NoFeeback, true);
            // The omen check runs before the VFX guard, so it fires even when this companion
            // already shows a link VFX.
            CheckLinkDuplicateOmen(effectAmount, effectOwner, source);
            
            //Check if link effect is already active on that companion
            
            List<VFXHolder> vfxHolder = ReferenceSingleton<VFXHandler>.Instance.GetVFXHolders();
            // A VFX from any HeveliusLinkEffect on this companion, including subclass assets, ends
            // Initialize here, so a companion shows a single link VFX.
            foreach (var holder in vfxHolder)
            {
                if (holder.VFXOwner == effectOwner && holder.effectVFX is HeveliusLinkEffect)
                {
                    //Already active on this companion
                    return;
                }
            }
            
            //Show/Activate VFX
            
            if (IsVFXEnabled())
            {
                GameObject vfx = GetVFX(GetVFXOwnerPosition(effectOwner));
                // Registered by owner and effect so RemoveEffect can find and remove this exact
                // instance later.
                ReferenceSingleton<VFXHandler>.Instance.AddToVFXHolders(new VFXHolder(effectOwner, this, vfx));
                vfx.GetComponent<ParticleEmissionController>().SetActive(true);

                // The first child is turned to -170 degrees for positioning index 0 and to 10 for
                // any other index.
                int rotationZ = effectOwner.GetComponent<CompanionInitializer>().PositioningIndex == 0 ? -170 : 10;
                vfx.transform.GetFirstChild().SetLocalEulerAnglesZ(rotationZ);
            }
        }

        public override void EffectIncreased(int effectAmount, GameObject effectOwner, GameObject source)
        {
            int newEffectAmount = effectAmount;

            if (stackableEffects)
            {
                //Get Amount from all active companions
            
                newEffectAmount = 0;
                for (int i = 0; i < currentCompanions.ActiveCompanions.Count; i++)
                {
                    // Sums this effect's amount over all active companions; for example,
                    // companions holding 2 and 3 give a target of 5.
                    newEffectAmount += currentCompanions.ActiveCompanions[i].GetComponent<UnitEffects>().IsEffectActiveGetAmount(this);
                }
            }
            
            UnitEffects playerUnitEffects = playerGameObjectReference.value.GetComponent<UnitEffects>();

            // Only the difference is added: a target of 5 with the player already holding 3 adds
            // 2. finalAmount is zero or negative when the player already holds as much as the
            // target or more.
            int finalAmount = newEffectAmount -
                              playerUnitEffects.IsEffectActiveGetAmount(effect);
            
            playerUnitEffects.AddEffect(effect, finalAmount, true);

            // The omen handler receives the difference, not the total.
            CheckLinkDuplicateOmen(finalAmount, effectOwner, source);
        }
        
        public override void RemoveEffect(int effectAmount, GameObject effectOwner)
        {
            Debug.Log("HEVELIUS LINK: " +  effect.name + " " + effectAmount);
            
            // The VFX is dropped only when the owner has no links left, so a companion that still
            // has another link keeps its VFX.
            if (effectOwner.GetComponent<CompanionEffects>().IsLinksActiveGetAmount() == 0)
            {
                VFXHolder vfx = ReferenceSingleton<VFXHandler>.Instance.GetVFXInstanceFromVFXHoldersAndRemoveItFromList(effectOwner, this);
                if (vfx != null)
                {
                    GameObject vfxHolder = vfx.VFXInstance;
                    vfxHolder.GetComponent<ParticleEmissionController>().SetActive(false);
                    // The instance is deactivated and handed back to the pool rather than
                    // destroyed.
                    ReferenceSingleton<PoolHandler>.Instance.StoreObject(vfxHolder, 4);
                }
            }
            
            //Decrease Effect

            if (HideEffectValue)
            {
                Debug.Log("HEVELIUS LINK HIDE EFFECT VALUE: " +  effect.name + " " + effectAmount);
                
                //Check if any Hevelius still has the same effect, so we don't remove the effect amount from player
                
                for (int i = 0; i < currentCompanions.ActiveCompanions.Count; i++)
                {
                    // If any active companion still holds this effect, the player's effect stays;
                    // the effect is removed entirely only when none of them do.
                    if (currentCompanions.ActiveCompanions[i].GetComponent<UnitEffects>().IsEffectActive(this, true))
                    {
                        return;
                    }
                }
                playerGameObjectReference.value.GetComponent<UnitEffects>().RemoveEffect(effect);
            }
            else
            {
                // Otherwise the player's amount drops by exactly the removed amount; for example,
                // 5 minus 2 leaves 3.
                playerGameObjectReference.value.GetComponent<UnitEffects>().DecreaseEffect(effect, effectAmount, !NoFeeback);
            }
        }

        private void CheckLinkDuplicateOmen(int effectAmount, GameObject effectOwner, GameObject source)
        {
            heveliusOmensHandler.ActivateLinkDuplicateAction(this, effectAmount, effectOwner, source);
        }
    }
}
