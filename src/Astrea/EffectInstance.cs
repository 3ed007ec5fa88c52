/*
 * Holds one effect on an owner, together with its stack count and the icon and number that display
 * it. Initialize sets the effect, clamps the count and can run the effect's own setup callbacks.
 * The Increase, Decrease and Activate methods then change effectAmount, mostly by passing the
 * current count to the effect and storing the count it returns. Every method that stores a new
 * count ends in UpdateAmount. UpdateAmount either asks the owner's UnitEffects component to remove
 * this instance when the count is zero, or refreshes the text, so an owner must carry that
 * component.
 */
using DG.Tweening;
using NaughtyAttributes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    public class EffectInstance : ZoomableInstance
    {
        [Header("Components")]
        [SerializeField] private Image effectImage;
        [SerializeField] private DOTweenAnimation effectImageDOTween;
        [SerializeField] private TextMeshProUGUI effectAmountText;
        [SerializeField] private DOTweenAnimation backgroundImageDOTween;

        private Effect effect;
        /// <summary>
        /// Shown in the Inspector at runtime even though it is not serialized. Values of -1 or
        /// below display as a blank, and values at or above EffectsValues.INFINITY display as ∞.
        /// </summary>
        [ShowNonSerializedField] private int effectAmount = 0;
        private GameObject effectOwner;

        public Effect Effect => effect;
        public int EffectAmount => effectAmount;
        
        
        public void Initialize(Effect effect, int effectAmount, GameObject effectOwner, GameObject source, bool effectFeedback, bool callEffectsCallbacks, bool gainingEffectVFXAndSFX, int renderLayer = -1)
        {
            // The blink tweens are rewound first, so a reused instance does not start in the
            // middle of a blink.
            StopBlinkingFeedback();
            ResetScale();

            this.effect = effect;
            this.effectAmount = effectAmount;
            // Clamped before the callbacks below, so effect.Initialize receives the stored value.
            ClampEffectAmount();
            this.effectOwner = effectOwner;
            
            // A shared color reference replaces the effect's own color when EnableColorReference
            // is set. The result colors the amount text, and it colors the icon only if
            // ApplyColorToActionIcon is set.
            Color color = effect.EnableColorReference ? effect.EffectColorReference.Value : effect.EffectColor;
            effectImage.sprite = effect.EffectSprite;
            effectImage.color = effect.ApplyColorToActionIcon ? color : Color.white;

            // When callEffectsCallbacks is false, only the sprite, color, count and text are set,
            // without VFX or the effect's Initialize logic.
            if (callEffectsCallbacks)
            {
                effect.InitializeVFX(effectOwner, gainingEffectVFXAndSFX);
                effect.Initialize(this.effectAmount, effectOwner, source);
            }
            
            if (effect.HideEffectValue)
            {
                effectAmountText.enabled = false;
            }
            else
            {
                effectAmountText.enabled = true;
                effectAmountText.SetText(EffectAmountString());
                effectAmountText.color = color;
            }

            // Render layer 10 selects the dice preview camera. Any other value, including the
            // default -1, selects the main camera.
            if (renderLayer == 10)
            {
                SetCameraEnum(CameraEnum.DicePreview);
            }
            else
            {
                SetCameraEnum(CameraEnum.MainCamera);
            }
        }

        /// <summary>
        /// Clamps the effect value in case the max value is above 0.
        /// If the max effect amount is -1 or below meaning that's unlimited
        /// </summary>
        private void ClampEffectAmount()
        {
            // Only a positive maximum clamps, so 0 also counts as unlimited here. Example:
            // MaxEffectAmount 3 with an amount of 5 stores 3.
            if (effect.MaxEffectAmount > 0)
            {
                effectAmount = Mathf.Min(effectAmount, effect.MaxEffectAmount);
            }
        }

        public override void InitializeActionDescriptionPanel()
        {
            actionDescriptionPanel.Initialize(this, effectOwner, true);
        }

        private string EffectAmountString()
        {
            // Negative counts, such as EffectsValues.UNLOCKABLES_VALUE (-1) or NO_VALUE (-2), and
            // hidden values show as a single space.
            if (effectAmount <= -1 || effect.HideEffectValue) return " ";
            if (effectAmount >= EffectsValues.INFINITY) return "∞";
            
            return effectAmount.ToString();
        }

        public void IncreaseEffect(int amount, GameObject source, bool callEffectsCallbacks, bool gainingEffectVFXAndSFX)
        {
            // Once the count reaches INFINITY it no longer grows, so it keeps displaying as ∞. A
            // positive MaxEffectAmount still clamps it afterwards.
            if (effectAmount < EffectsValues.INFINITY)
            {
                effectAmount += amount;
            }
            
            ClampEffectAmount();

            // The effect receives the clamped total after the increase, not the increment that was
            // added.
            if (callEffectsCallbacks)
            {
                effect.EffectIncreased(effectAmount, effectOwner, source);
                effect.EffectIncreasedSpawnVFX(effectOwner, gainingEffectVFXAndSFX);
            }
            
            UpdateAmount();
        }

        public void DecreaseEffect(int amount, bool activateFeedback = true, bool removeOnZero = true)
        {
            // The count never goes below zero, so 2 minus 5 becomes 0. EffectDecreased runs only
            // when stacks remain. A zero count is handed to UpdateAmount, which removes the
            // instance unless removeOnZero is false.
            effectAmount -= amount;
            effectAmount = Mathf.Max(effectAmount, 0);
            
            if (effectAmount > 0)
            {
                effect.EffectDecreased(effectAmount, effectOwner);
            }
            
            UpdateAmount(activateFeedback, removeOnZero);
        }

        public void ActivateEffect(bool updateAmount = true)
        {
            if (updateAmount)
            {
                // The effect returns the new count, so a return of 0 removes this instance through
                // UpdateAmount. With updateAmount false, the return value is discarded and neither
                // the count nor the text changes.
                effectAmount = effect.ActivateEffect(effectAmount, effectOwner);
                UpdateAmount();
            }
            else
            {
                effect.ActivateEffect(effectAmount, effectOwner);
            }
        }
        
        public void ActivateEffectWithSource(GameObject source, bool updateAmount = true)
        {
            if (updateAmount)
            {
                effectAmount = effect.ActivateEffectWithSource(effectAmount, effectOwner, source);
                UpdateAmount();
            }
            else
            {
                effect.ActivateEffectWithSource(effectAmount, effectOwner, source);
            }
        }
        
        public void OptionalActivateEffect(bool updateAmount = true)
        {
            if (updateAmount)
            {
                effectAmount = effect.OptionalActivateEffect(effectAmount, effectOwner);
                UpdateAmount();
            }
            else
            {
                effect.OptionalActivateEffect(effectAmount, effectOwner);
            }
        }

        public void ActivateEffectWithSpecificDice(Dice dice)
        {
            // Unlike the other activations, this one has no updateAmount switch and always stores
            // the returned count.
            effectAmount = effect.ActivateEffectWithSpecificDice(effectAmount, effectOwner, dice);
            UpdateAmount();
        }

        public void ActivateEffectWithPurifyAmount(int purifyAmount, GameObject source, bool updateAmount = true)
        {
            if (updateAmount)
            {
                effectAmount = effect.ActivateEffectWithPurifyAmountAndSource(effectAmount, effectOwner, purifyAmount, source);
                UpdateAmount();
            }
            else
            {
                effect.ActivateEffectWithPurifyAmountAndSource(effectAmount, effectOwner, purifyAmount, source);
            }
        }
        
        private void UpdateAmount(bool activateFeedback = true, bool removeOnZero = true)
        {
            if (effect.name.Contains("DodgePurify")) Debug.Log("DODGE PURIFY************" + EffectAmountString());
            
            // Removal needs both a count of exactly 0 and removeOnZero, and activateFeedback is
            // passed on to UnitEffects. A zero kept by removeOnZero false, and any negative count
            // returned by an effect, only refresh the text.
            if (effectAmount == 0 && removeOnZero)
            {
                effectOwner.GetComponent<UnitEffects>().RemoveEffect(this, activateFeedback);
            }
            else
            {
                effectAmountText.SetText(EffectAmountString());
            }
        }

        /// <summary>
        /// Plays the two blink tweens. StopBlinkingFeedback rewinds both tweens to their start.
        /// </summary>
        public void PlayBlinkingFeedback()
        {
            effectImageDOTween.DOPlay();
            backgroundImageDOTween.DOPlay();
        }

        public void StopBlinkingFeedback()
        {
            effectImageDOTween.DORewind();
            backgroundImageDOTween.DORewind();
        }
    }
}
