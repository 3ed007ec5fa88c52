/*
 * Decides whether a purify becomes critical and, if it does, multiplies the amount.
 * GetPurifyAmount is the entry point. A roll is forced critical by the IridescentLight flag or by
 * the player's hurricane state. Otherwise an eolic divination result sets the chance to 100, or an
 * omen bonus is added when a source object is given. The roll then plays feedback and passes the
 * amount to GetCriticalPurify. The multiplier is a starting amount plus the player's active
 * multiplier stacks, plus a confuse bonus while CriticalMultiplierConfuseAction is set. The three
 * public flags live on the asset and are cleared by Initialize. IridescentLightEffect sets
 * CriticalIridescentLight.
 */
using Febucci.UI;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    /// <summary>
    /// This class represents the Critical Effect.
    /// Critical effect -> Increases player purify amount.
    /// </summary>
    [CreateAssetMenu(fileName = "CriticalEffect", menuName = "Data/Battle/Effects/Austra/Critical Effect")]
    public class CriticalEffect : Effect
    {
        #region FIELDS

        [Header("Critical Multiplier")]
        [SerializeField]
        private Effect criticalMultiplierEffect;

        [SerializeField]
        private int criticalMultiplierStartingAmount;
        
        [SerializeField]
        private Effect criticalMultiplierConfuseEffect;

        [Header("Critical Omens")]
        [SerializeField]
        private CelestialDewOmenData celestialDewOmenData;
        [SerializeField]
        private AustraOmensHandler austraOmensHandler;

        /// <summary>
        /// Runtime-only flag. While it is true, every roll is critical, the chance adjustments are
        /// skipped, and no activation feedback is reported. Only Initialize clears it.
        /// </summary>
        [System.NonSerialized]
        public bool CriticalIridescentLight;
        /// <summary>
        /// While true, and when the purify is not flagged sentPur, GetCriticalPurify adds the
        /// celestial dew omen's multiplier increase instead of the hive module bonus.
        /// </summary>
        [System.NonSerialized]
        public bool CriticalSafeDie;
        /// <summary>
        /// While true, GetCriticalMultiplierAmount also adds the player's confuse multiplier
        /// stacks. It is cleared by a non-critical roll or by
        /// CheckConfuseCriticalAndRemoveCriticalMultiplierConfuseEffect.
        /// </summary>
        [System.NonSerialized]
        public bool CriticalMultiplierConfuseAction;

        #endregion
        #region GETTERS && SETTERS
        
        protected override string GetEffectDescriptionWithAmountReplacedWithX(string localizedDescription, int amount, GameObject effectOwner)
        {
            // The incoming amount is ignored. The template gets the base class's replacement
            // number and the current multiplier instead.
            return GetEffectDescriptionWithAmountReplacedWithX(localizedDescription, GetNumberToReplaceWithX(), GetCriticalMultiplierAmount());
        }

        protected override string GetEffectDescriptionWithAmount(int amount, GameObject effectOwner)
        {
            return Smart.Format(GetLocalizedDescription(), amount, GetCriticalMultiplierAmount());
        }
        
        #endregion

        #region EFFECT METHODS
        
        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            // Only the flags are reset; the amount, owner and source arguments are unused.
            CriticalIridescentLight = false;
            CriticalSafeDie = false;
            CriticalMultiplierConfuseAction = false;
        }

        public int GetPurifyAmount(int chanceAmount, int purifyAmount, PlayerEffects playerEffects, bool fierceSquall, bool sentPur, GameObject source = null)
        {
            // Like IridescentLight, hurricane forces a critical and bypasses the chance
            // adjustments below.
            bool isPlayerHurricane = playerEffects.IsPlayerHurricane();
            bool isPlayerEolicDivination = false;
            
            if (!CriticalIridescentLight && !isPlayerHurricane)
            {
                isPlayerEolicDivination = playerEffects.IsPlayerEolicDivinationAndDecreaseIt();

                if (isPlayerEolicDivination)
                {
                    // Divination makes the roll a certain critical, so the omen chance bonus is
                    // not needed.
                    chanceAmount = 100;
                }
                else if (source != null)
                {
                    // Hive Module Omen Increase Critical Chance
                    Debug.Log($"chanceAmount before hive module: {chanceAmount}");
                    // The hive module bonus applies only when a source object is given. The sum is
                    // capped at 100; for example, 80 + 30 becomes 100.
                    chanceAmount += austraOmensHandler.IsHiveModuleOmenActivateGetCriticalChanceModifierAmount();
                    Debug.Log($"chanceAmount after hive module: {chanceAmount}");
                    chanceAmount = Mathf.Min(chanceAmount, 100);
                    Debug.Log($"chanceAmount final: {chanceAmount}");
                }
            }

            // The random roll is evaluated first, so it is drawn even when a flag already forces
            // the critical.
            if ((RandomUtilities.RandomChance(chanceAmount) || CriticalIridescentLight) || isPlayerHurricane)
            {
                // Only an ordinary rolled critical reports activation. A fierceSquall caller
                // reports through IsPlayerFierceSquall instead of marking this effect active.
                if (!CriticalIridescentLight && !isPlayerHurricane && !isPlayerEolicDivination)
                {
                    if (fierceSquall)
                    {
                        playerEffects.IsPlayerFierceSquall(true);
                    }
                    else
                    {
                        playerEffects.IsEffectActive(this, true, false);
                    }
                }

                // Without a source, the player object becomes the VFX anchor and plays the
                // critical animation. A defeated player then holds the receive-damage pose instead
                // of returning to idle.
                if (source == null)
                {
                    source = playerEffects.gameObject;
                    SpriteControl spriteControl = playerEffects.GetComponent<SpriteControl>();

                    if (!playerEffects.GetComponent<CorruptionStats>().IsDefeated())
                    {
                        spriteControl.PlayAnimationForcedIfSpecificAnimationIsNotPlaying(AnimationType.Critical,
                            AnimationType.Dodge, AnimationChangeType.ReturnToIdleAnimation);
                    }
                    else
                    {
                        spriteControl.PlayAnimationForcedIfSpecificAnimationIsNotPlaying(AnimationType.Critical,
                            AnimationType.Dodge, AnimationChangeType.StayInTheNewAnimationNotLooping, () =>
                            {
                                spriteControl.PlayAnimationForced(AnimationType.ReceiveDamage,
                                    AnimationChangeType.StayInTheNewAnimationNotLooping);
                            });
                    }
                }

                SpawnVFX(GetVFXOwnerPosition(source), 3f);

                if (IsVFXEnabled())
                {
                    PlayEffectActivationSFX();
                }

                return GetCriticalPurify(purifyAmount, sentPur, source);
            }
            else
            {
                // A non-critical roll clears the confuse flag and returns purifyAmount
                // unmultiplied.
                CriticalMultiplierConfuseAction = false;
                return purifyAmount;
            }
        }
        
        /// <summary>
        /// Outside the battle scene only the starting amount is returned. In battle, the player's
        /// multiplier stacks are added, plus the confuse effect's amount (with its feedback) while
        /// the confuse flag is set.
        /// </summary>
        public int GetCriticalMultiplierAmount()
        {
            int extraAmount = 0;
            if (isOnBattleScene)
            {
                PlayerEffects playerEffects =
                    ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<PlayerEffects>();
                extraAmount = playerEffects.IsEffectActiveGetAmount(criticalMultiplierEffect);
                if (CriticalMultiplierConfuseAction)
                {
                    extraAmount += playerEffects.IsEffectActiveGetAmount(criticalMultiplierConfuseEffect, activateFeedback: true);
                }
            }

            return criticalMultiplierStartingAmount + extraAmount;
        }

        /// <summary>
        /// Example: amount 5, a multiplier of 2 and a celestial dew increase of 1 give 5 * (2 + 1)
        /// = 15. The dew bonus takes priority. The hive module bonus needs a source that
        /// BattleHandler does not count as the player.
        /// </summary>
        private int GetCriticalPurify(int amount, bool sentPur, GameObject source)
        {
            int extraAmount = 0;
            if (CriticalSafeDie && !sentPur)
            {
                // Celestial Dew Omen Increase Critical Multiplier
                extraAmount = celestialDewOmenData.MultiplierIncreaseAmount;
            }
            else if (!ReferenceSingleton<BattleHandler>.Instance.IsSourcePlayer(source))
            {
                // Hive Module Omen Increase Critical Multiplier
                extraAmount = austraOmensHandler.IsHiveModuleOmenActivateGetCriticalMultiplierModifierAmountAndPlayFeedback();
            }
            
            return amount * (GetCriticalMultiplierAmount() + extraAmount);
        }

        public void CheckConfuseCriticalAndRemoveCriticalMultiplierConfuseEffect()
        {
            // Does nothing while the flag is false; otherwise it removes the confuse effect from
            // the player and clears the flag.
            if (CriticalMultiplierConfuseAction)
            {
                BattleHandler battleHandler = ReferenceSingleton<BattleHandler>.Instance;
                battleHandler.PlayerGameObject
                    .GetComponent<PlayerEffects>()
                    .RemoveEffect(criticalMultiplierConfuseEffect, true);
                CriticalMultiplierConfuseAction = false;
            }
        }

        #endregion
    }
}
