/*
 * Rolls and resolves dodges against incoming corruption. CheckDodge rolls the chance and then
 * calls DodgeTriggered. DodgeTriggered counts consecutive player dodges toward an achievement and
 * plays the animation, VFX and SFX. It then fires the hurricane, omen, thundering riposte and
 * dodge-linked effects. For a normal dodge, it finally spends dodge stacks based on the corruption
 * amount. For the player, that spend is limited by a floor that depends on the vacuum wings and
 * apian lamp omens. Other units spend the full corruption amount.
 */
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    /// <summary>
    /// This class represents the Dodge Effect.
    /// Dodge Effect -> player cancels the corruption damage.
    /// </summary>
    [CreateAssetMenu(fileName = "DodgeEffect", menuName = "Data/Battle/Effects/Austra/Dodge Effect")]
    public class DodgeEffect : Effect
    {
        #region FIELDS

        /// <summary>
        /// Localization key used for the decrease phrase when decreaseDodgeAmount is zero or
        /// negative.
        /// </summary>
        private const string thenDecreaseEffectDodgeID = "ThenDecreaseEffectDodge";
        
        [Header("Decrease Dodge")]
        [SerializeField]
        private int decreaseDodgeAmount;
        /// <summary>
        /// Floor of player dodge stacks. It applies only while the apian lamp omen is active and
        /// vacuum wings is not.
        /// </summary>
        [SerializeField]
        private int minimumDodgeAmountOnAustra;

        [Header("Dodge Effects")]
        
        [SerializeField]
        private ThunderingRiposteEffect thunderingRiposteEffect;
        [SerializeField]
        private DodgeIncreaseOtherEffectsEffect[] dodgeIncreaseOtherEffectsEffects;
        [SerializeField]
        private AustraOmensHandler austraOmensHandler;
        [SerializeField]
        private HurricaneActiveEffect hurricaneActiveEffect;

        [Header("Achievement")]

        [SerializeField]
        private AchievementData cantTouchThisAchievementData;
        /// <summary>
        /// Holds the consecutive-dodge counter that the achievement threshold is compared against.
        /// </summary>
        [SerializeField]
        private PlayerDiceHolder playerDiceHolder;

        #endregion
        #region GETTERS && SETTERS

        public int MinimumDodgeAmountOnAustra
        {
            get
            {
                return minimumDodgeAmountOnAustra;
            }
        }

        public AchievementData CantTouchThisAchievementData
        {
            get
            {
                return cantTouchThisAchievementData;
            }
        }
        
        protected override string GetEffectDescriptionWithAmountReplacedWithX(string localizedDescription, int amount, GameObject effectOwner)
        {
            return GetEffectDescriptionWithAmountReplacedWithX(localizedDescription, GetNumberToReplaceWithX(), DecreaseDodgeDescription());
        }

        protected override string GetEffectDescriptionWithAmount(int amount, GameObject effectOwner)
        {
            return Smart.Format(GetLocalizedDescription(), amount, DecreaseDodgeDescription());
        }

        private string DecreaseDodgeDescription()
        {
            if (decreaseDodgeAmount > 0)
            {
                return localizationManager.GetLocalizedThenDecreaseEffect(this, decreaseDodgeAmount);
            }
            else
            {
                return localizationManager.GetLocalizedString(thenDecreaseEffectDodgeID);
            }
        }
        
        #endregion

        #region EFFECT METHODS

        /// <summary>
        /// Returns whether the dodge happened. A normal dodge marks this effect active with
        /// feedback and later spends stacks. A non-normal dodge runs every follow-up but spends
        /// nothing.
        /// </summary>
        public bool CheckDodge(int chanceAmount, UnitEffects unitEffects, bool normalDodge, int corruptionAmount, GameObject source)
        {
            if (RandomUtilities.RandomChance(chanceAmount))
            {
                if (normalDodge)
                {
                    unitEffects.IsEffectActive(this, true, true);
                }

                DodgeTriggered(unitEffects, corruptionAmount, normalDodge, source);

                return true;
            }
            else
            {
                return false;
            }
        }

        public void DodgeTriggered(UnitEffects unitEffects, int corruptionAmount, bool normalDodge, GameObject source)
        {
            // Achievement
            if (unitEffects.gameObject == ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject)
            {
                if (!cantTouchThisAchievementData.IsUnlocked())
                {
                    // The counter only advances while the achievement is locked and unlocks it
                    // once the required count is reached. It is not reset here.
                    playerDiceHolder.DodgeInARowAmount++;

                    if (playerDiceHolder.DodgeInARowAmount >= cantTouchThisAchievementData.AchievementVariableAmount)
                    {
                        cantTouchThisAchievementData.Unlock();
                    }
                }

                // Player Animation
                SpriteControl spriteControl = unitEffects.GetComponent<SpriteControl>();
                
                if (!unitEffects.GetComponent<CorruptionStats>().IsDefeated())
                {
                    spriteControl.PlayAnimationForced(AnimationType.Dodge, AnimationChangeType.ReturnToIdleAnimation);
                }
                else
                {
                    // A defeated player plays the dodge once and then holds the receive-damage
                    // pose instead of returning to idle.
                    spriteControl.PlayAnimationForced(AnimationType.Dodge, AnimationChangeType.StayInTheNewAnimationNotLooping, () =>
                    {
                        spriteControl.PlayAnimationForced(AnimationType.ReceiveDamage, AnimationChangeType.StayInTheNewAnimationNotLooping);
                    });
                }
            }
            
            // VFX
            SpawnVFX(GetVFXOwnerPosition(unitEffects.gameObject), 2f);
            if (IsVFXEnabled())
            {
                // SFX
                if (unitEffects.gameObject == ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject)
                {
                    // If the player's corruption-received sound is already playing, the second
                    // activation sound is used. Non-player units always get the second sound.
                    if (ReferenceSingleton<SFXHandler>.Instance.IsPlayerReceivingCorruptionSFXPlaying())
                    {
                        PlaySecondEffectActivationSFX();
                    }
                    else
                    {
                        PlayEffectActivationSFX();
                    }
                }
                else
                {
                    PlaySecondEffectActivationSFX();
                }
            }

            // Hurricane
            unitEffects.IsEffectActiveWithActivation(hurricaneActiveEffect);
            
            // Vacuum Wings Omen
            austraOmensHandler.ActivateOnDodgeOmen(unitEffects.gameObject);

            // Riposte fires with its own stack amount and the corruption just dodged, which it
            // uses to scale its purify.
            int thunderingRiposteAmount = unitEffects.IsEffectActiveGetAmount(thunderingRiposteEffect);
            if (thunderingRiposteAmount > 0)
            {
                thunderingRiposteEffect.ActivateThunderingRiposte(thunderingRiposteAmount, unitEffects.gameObject, corruptionAmount);
            }
            
            // Each configured dodge-linked effect is passed to IsEffectActiveWithActivation once
            // per dodge.
            for (int i = 0; i < dodgeIncreaseOtherEffectsEffects.Length; i++)
            {
                unitEffects.IsEffectActiveWithActivation(dodgeIncreaseOtherEffectsEffects[i]);
            }
            
            if (normalDodge)
            {
                if (unitEffects.gameObject == ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject)
                {
                    // Player Dodge Effect
                    VacuumWingsOmenData.VacuumWingsValues vacuumWingsValues =
                        austraOmensHandler.IsVacuumWingsOmenActiveGetVacuumWingsValues();
                    // Vacuum wings adds its extra spend to the corruption amount and replaces the
                    // floor with its own minimum.
                    int dodgeAmount = corruptionAmount + (vacuumWingsValues != null
                        ? vacuumWingsValues.decreaseDodgeAmount
                        : 0);

                    int finalMinimumDodgeAmountOnAustra = minimumDodgeAmountOnAustra;
                    
                    // Vacuum Wings
                    if (vacuumWingsValues != null)
                    {
                        finalMinimumDodgeAmountOnAustra = vacuumWingsValues.minimumDodgeAmount;
                        
                    }else if (!austraOmensHandler.ApianLampOmenDataActive)
                    {
                        // With neither vacuum wings nor the apian lamp omen there is no floor, so
                        // the whole amount can be spent.
                        finalMinimumDodgeAmountOnAustra = 0;
                        
                    }

                    // Logic
                    int currentDodgeAmount = unitEffects.IsEffectActiveGetAmount(this);
                    int finalDodgeAmount = dodgeAmount;

                    // Caps the spend so that the remaining stacks stay at the floor. Example: 5
                    // stacks, a spend of 4 and a floor of 3 give 1 < 3, so the spend becomes 5 - 3
                    // = 2. If the stacks are already at or below the floor, the result is zero or
                    // negative and nothing is removed.
                    if (currentDodgeAmount - dodgeAmount < finalMinimumDodgeAmountOnAustra)
                    {
                        finalDodgeAmount = currentDodgeAmount - finalMinimumDodgeAmountOnAustra;
                    }
            
                    if (finalDodgeAmount > 0)
                    {
                        unitEffects.IsEffectActiveAndDecreaseEffect(this, finalDodgeAmount);
                    }
                }
                else
                {
                    // Non-player units spend stacks equal to the corruption amount, with no floor.
                    unitEffects.IsEffectActiveAndDecreaseEffect(this, corruptionAmount);
                }
            }
        }

        #endregion
    }
}
