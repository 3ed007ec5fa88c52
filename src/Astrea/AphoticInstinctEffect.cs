/*
 * Refills an enemy's doom effect to the amount it started with and plays the animations and sounds
 * tied to doom. Initialize records that starting amount and runs the refill coroutine at once,
 * while ActivateEffect hands the same coroutine to the game-state actions queue. DecreaseDoom
 * lowers doom and switches to the idle variant for the new level. GetAnimationType picks each
 * variant from the ratio of current doom to the recorded starting amount.
 */
using GalreNia;
using GalreNia.Events;
using NaughtyAttributes;
using System;
using System.Collections;
using FMODUnity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "AphoticInstinctEffect", menuName = "Data/Battle/Effects/Enemy/AphoticInstinct Effect")]
    public class AphoticInstinctEffect : Effect
    {
        [SerializeField] BattleActions.DefaultEffectAction doomAction;
        [SerializeField] Effect doomEffect;

        [Header("Gaining Doom")]
        [SerializeField] float delayBeforeAnimation;
        [SerializeField] float delayToScreenShake;
        [SerializeField] float delayToVFX;
        [SerializeField] float shakePower = 0.1f;
        [SerializeField] float shakeDuration = 0.3f;
        [SerializeField] FloatFloatEvent OnScreenShake;
        [SerializeField] float delayAfterAnimation;

        [Header("Losing Doom")]
        [SerializeField] float delayToLosingAllDoomSFX;

        /// <summary>
        /// Kept out of serialized asset data; ResetDoomCoroutine refills up to it and
        /// GetAnimationType divides by it.
        /// </summary>
        [NonSerialized] int startingDoomAmount;

        protected override string GetEffectDescriptionWithAmount(int amount, GameObject effectOwner)
        {
            return Smart.Format(GetLocalizedDescription(), localizationManager.GetLocalizedAtTheEndOfItsTurn(false), amount);
        }

        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            // Stored before the coroutine starts, because the refill and the animation choice both
            // read it.
            startingDoomAmount = effectAmount;
            ReferenceSingleton<CoroutineHandler>.Instance.Run(ResetDoomCoroutine(effectOwner));
        }

        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            // Instead of running directly, the coroutine is given to the actions-queue state and
            // that state is made current; the amount is returned unchanged.
            ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.SetAphoticInstinctAction(ResetDoomCoroutine(effectOwner));
            ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
            return effectAmount;
        }

        IEnumerator ResetDoomCoroutine(GameObject effectOwner)
        {
            yield return new WaitForSeconds(delayBeforeAnimation);

            // The VFX spawns after delayToVFX on its own timer while this coroutine keeps going.
            InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance, delayToVFX, () => SpawnVFX(GetVFXOwnerPosition(effectOwner)));

            PlayEffectActivationSFX();

            var unitEffects = effectOwner.GetComponent<UnitEffects>();
            // Plays the Skill variant for the current doom level once, then returns to the plain
            // Idle loop.
            PlayAnimation(unitEffects,"Skill", AnimationChangeType.StayInTheNewAnimationNotLooping, () => unitEffects.GetComponent<SpriteControl>().PlayAnimation(AnimationType.Idle, AnimationChangeType.StayInTheNewAnimationLooping, null));

            yield return new WaitForSeconds(delayToScreenShake);

            int doomEffectAmount = unitEffects.IsEffectActiveGetAmount(doomEffect);
            // Casts only the missing doom: with a start of 5 and 2 left, it casts 3 and doom is
            // back at 5.
            doomAction.CastTargetAmount(effectOwner, startingDoomAmount - doomEffectAmount);

            OnScreenShake.Raise(shakePower,shakeDuration);

            yield return new WaitForSeconds(delayAfterAnimation);
        }

        public void DecreaseDoom(UnitEffects unitEffects, int amount)
        {
            if (unitEffects.IsEffectActiveGetAmount(doomEffect) > 0)
            {
                unitEffects.DecreaseEffect(doomEffect, amount, true);

                var spriteControl = unitEffects.GetComponent<SpriteControl>();
                // Track time is saved before the idle variant changes and written back after, so
                // the new variant continues from the same point instead of restarting.
                var previousTrackTime = spriteControl.GetCurrentTrackEntry().TrackTime;
                PlayAnimation(unitEffects,"Idle", AnimationChangeType.StayInTheNewAnimationLooping);
                spriteControl.GetCurrentTrackEntry().TrackTime = previousTrackTime;

                // Checked after the decrease, so the second activation sound plays only on the
                // call that brings doom to zero.
                if (unitEffects.IsEffectActiveGetAmount(doomEffect) == 0)
                {
                    InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance, delayToLosingAllDoomSFX, () => PlaySecondEffectActivationSFX());
                }
            }
        }

        void PlayAnimation(UnitEffects unitEffects, string animationTypePrefix, AnimationChangeType animationChangeType, Action afterAnimationAction = null)
        {
            var animationType = GetAnimationType(unitEffects, animationTypePrefix);
            unitEffects.GetComponent<SpriteControl>().PlayAnimationForcedIfSpecificAnimationIsNotPlaying(animationType, animationType, animationChangeType, afterAnimationAction);
        }

        public AnimationType GetAnimationType(UnitEffects unitEffects, string animationTypePrefix)
        {
            // With a starting amount of 6: 6, 5 or 4 doom keep the bare prefix, 3 or 2 add "1", 1
            // adds "2", and 0 adds "3", so "Idle" becomes for example "Idle2".
            float doomPercent = (float)unitEffects.IsEffectActiveGetAmount(doomEffect) / (float)startingDoomAmount;

            if(doomPercent > 0.33f && doomPercent <= 0.66f)
            {
                animationTypePrefix += "1";
            }
            else if(doomPercent > 0 && doomPercent <= 0.33f)
            {
                animationTypePrefix += "2";
            }
            else if(doomPercent == 0)
            {
                animationTypePrefix += "3";
            }

            // If the built name is not an AnimationType member, TryParse leaves animationType at
            // the enum's default value.
            Enum.TryParse(animationTypePrefix,out AnimationType animationType);
            return animationType;
        }
    }
}
