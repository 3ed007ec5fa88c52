/*
 * Drives the player's Spine sprite on top of the shared SpriteControl base and plays the player's
 * action and damage sounds. Start copies the current character's animation and misc data from
 * PlayerData into the inherited fields, then spawns the skeleton. The heart-loss path runs in this
 * order. It sets a flag that mutes the delayed dice sound and forces the damage animation. It then
 * hands PlayerLoseHeartCoroutine to the actions queue state. That coroutine raises
 * OnPlayerLoseHeart when the player is defeated, waits for the loss sequence, and clears the
 * flags. The dice sound and the receive-corruption sound share one event instance, so the
 * corruption sound can tell whether the dice sound is still playing. Shader properties on the
 * skeleton and light sprite are raised and faded to show decay.
 */
using DemiLib;
using DG.Tweening;
using GalreNia;
using GalreNia.Events;
using GalreNia.Variables;
using NaughtyAttributes;
using Spine;
using System.Collections;
using UnityEngine;
using FMOD.Studio;

namespace Astrea
{
    public class PlayerSpriteControl : SpriteControl
    {
        [Header("Player")]
        [SerializeField] private PlayerData playerData = null;

        [Header("Decayed Animation")]
        [SerializeField] private float shakeAmount = 0;
        [SerializeField] private float decayedDuration = 0;
        [SerializeField] private float completelyDecayedDuration = 0;
        [SerializeField] private FloatReference delayToUpdateCorruptionMeterFloatReference = null;
        [SerializeField] private FloatReference loseHeartLoseGameVFXDelayFloatReference = null;

        [Header("Corrupted Animation")]
        [SerializeField] private float corruptShakeDuration = 0;
        [SerializeField] private float corruptShakeAmount = 0;

        [Header("Components")]
        [SerializeField] private PlayerCorruptionStats playerCorruptionStats = null;
        [SerializeField] private UnitEffects unitEffects = null;

        [Header("Events")]
        [SerializeField] private VoidEvent OnPlayerLoseHeart = null;

        /// <summary>
        /// Forces the defeated branch of PlayerLoseHeartCoroutine even when the corruption stats
        /// don't report defeat; the coroutine clears it on exit.
        /// </summary>
        private bool overrideIsDefeated = false;
        /// <summary>
        /// True from the start of a heart-loss reaction until its coroutine ends; during that
        /// window TryPlayUsingDiceSFX stays silent.
        /// </summary>
        private bool lostHeartDontPlayUsingDiceSFX = false;
        /// <summary>
        /// Holds the dice-use sound instance; TryPlayReceivingCorruptionSFX checks it to avoid
        /// overlapping the two sounds.
        /// </summary>
        private EventInstance playerActionSFXEventInstance = default;

        public void SetOverrideIsDefeated(bool value)
        {
            overrideIsDefeated = value;
        }

        private void Start()
        {
            var characterData = playerData.CurrentCharacter;

            animationData = characterData.AnimationData;

            // Misc data is overwritten only when the character enables it; otherwise the inherited
            // serialized values stay.
            if(characterData.EnableUnitsMiscData)
            {
                enableUnitsMiscData = true;
                unitsMiscData = characterData.UnitsMiscData;
            }

            SpawnSkeletonAnimation();
            ResetOutlineBrightness();
        }

        protected override void SpawnSkeletonAnimation()
        {
            base.SpawnSkeletonAnimation();

            skeletonTransform.position = transform.position;
            // The effect texture starts fully transparent; the lose-heart and fatal animations set
            // it to 1.
            skeletonMeshRenderer.SetRendererFloat(materialPropertyBlock, "_EffectTexAlpha", 0);
        }

        public void PlayAttackOrSkillAnimation()
        {
            // The sound coroutine runs on the shared CoroutineHandler, not on this object. The
            // attack animation is not forced while Critical or Dodge is playing.
            ReferenceSingleton<CoroutineHandler>.Instance.Run(TryPlayUsingDiceSFX());

            PlayAnimationForcedIfSpecificAnimationIsNotPlaying(AnimationType.Attack, new AnimationType[] { AnimationType.Critical, AnimationType.Dodge }, AnimationChangeType.ReturnToIdleAnimation, null);
        }

        private IEnumerator TryPlayUsingDiceSFX()
        {
            // Waits six frame ends before checking the flag, so a heart loss that begins within
            // those frames still mutes this sound.
            for(int i = 0; i < 6; i++)
            {
                yield return new WaitForEndOfFrame();
            }
            
            if(!lostHeartDontPlayUsingDiceSFX && playerData.CurrentCharacter.CharacterSFXData)
            {
                // Passed by ref so the playing instance is stored in playerActionSFXEventInstance
                // for the corruption sound's check.
                ReferenceSingleton<SFXHandler>.Instance.PlaySFXWithEventInstanceReference(ref playerActionSFXEventInstance, playerData.CurrentCharacter.CharacterSFXData.UsingDice);
            }
        }

        public void OnPlayerLoseHeartAnimation()
        {
            // Shakes the skeleton and shows the effect texture. When LoseHeart finishes, the
            // texture fades from 1 to 0 over 0.4 and the light's _TextTween eases back to 0.
            CoroutineUtility.ShakeRoutine(this, animationSkeleton.transform, decayedDuration, shakeAmount);

            skeletonMeshRenderer.SetRendererFloat(materialPropertyBlock, "_EffectTexAlpha", 1);

            PlayAnimationForced(AnimationType.LoseHeart, AnimationChangeType.ReturnToIdleAnimation, () =>
            {
                skeletonMeshRenderer.TweenFadeRendererFloat(materialPropertyBlock, "_EffectTexAlpha", 1, 0, 0.4f);
                StartCoroutine(lightSprite.material.TweenFloatProperty("_TextTween", 0, 0.4f));
            });
        }

        /// <summary>
        /// Strips effect VFX and effects without running their callbacks before the die animation
        /// starts.
        /// </summary>
        public void OnPlayerCompletelyCorruptedAnimation()
        {
            unitEffects.RemoveAllEffectsVFX();
            unitEffects.RemoveAllEffectWithoutCallbacks();
            OnReceiveFatalDamage();
        }

        public void OnLoseHeartPrevented()
        {
            PlayAnimation(AnimationType.Idle, AnimationChangeType.StayInTheNewAnimationLooping);
            // Lowers _TextTween, which PlayerLoseHeartCoroutine raised to 1 before the loss was
            // prevented.
            StartCoroutine(lightSprite.material.TweenFloatProperty("_TextTween", 0, 0.4f));

        }

        public override void OnReceivePurify()
        {
            base.OnReceivePurify();

            // A completely corrupted player who is purified is forced back to the looping idle
            // animation.
            if(playerCorruptionStats.CompletelyCorrupted)
            {
                PlayAnimationForced(AnimationType.Idle, AnimationChangeType.StayInTheNewAnimationLooping);
            }
        }

        public override void OnReceiveCorruption()
        {
            OnReceiveCorruptionAndShake();

            // Damage is not forced over attack, critical, dodge or skill animations, so an action
            // in progress keeps playing.
            PlayAnimationForcedIfSpecificAnimationIsNotPlaying(AnimationType.ReceiveDamage, new AnimationType[] { AnimationType.Attack, AnimationType.Critical, AnimationType.Dodge, AnimationType.Skill }, AnimationChangeType.ReturnToIdleAnimation, null);

            SetMixDuration(0);
        }

        private void ReceiveCorruptionShake()
        {
            CoroutineUtility.ShakeRoutine(this, animationSkeleton.transform, corruptShakeDuration, corruptShakeAmount);
        }

        public void OnReceiveCorruptionAndLoseHeartPlayReceiveDamage()
        {
            // Set before anything else so the dice sound, delayed by six frames, sees it.
            lostHeartDontPlayUsingDiceSFX = true;
            
            OnReceiveCorruptionAndShake();

            PlayAnimationForced(AnimationType.ReceiveDamage, AnimationChangeType.StayInTheNewAnimationNotLooping);

            SetMixDuration(0);

            // The coroutine is handed over before the state switch, so the actions queue state
            // already holds it when it becomes active.
            ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.SetPlayerLoseHeartCoroutine(PlayerLoseHeartCoroutine());
            ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
        }

        private IEnumerator PlayerLoseHeartCoroutine()
        {
            Debug.Log("PlayerLoseHeartCoroutine: Start");

            // When the player isn't defeated and no override is set, both waits are skipped and
            // only the resets at the end run.
            if(playerCorruptionStats.IsDefeated() || overrideIsDefeated)
            {
                yield return new WaitForSeconds(1);

                StartCoroutine(lightSprite.material.TweenFloatProperty("_TextTween", 1, 0.4f));

                // Read before OnPlayerLoseHeart is raised. With indigo soul, PlayerHearts plays no
                // VFX, so the VFX delay is left out.
                var playerIndigoSoul = (unitEffects as PlayerEffects).IsPlayerIndigoSoulWithoutDecrease();

                OnPlayerLoseHeart.Raise();

                var loseHeartLoseGameVFXDelayFloatReferenceValue = 0f;
                if(ReferenceSingleton<VFXHandler>.Instance.IsVFXEnabled() && !playerIndigoSoul)
                {
                    loseHeartLoseGameVFXDelayFloatReferenceValue = loseHeartLoseGameVFXDelayFloatReference.Value;
                }
                // Example: meter delay 1 and VFX delay 0.5 with VFX on give 1 + 1.5 = 2.5 in all
                // before the flags are cleared.
                yield return new WaitForSeconds(delayToUpdateCorruptionMeterFloatReference.Value + loseHeartLoseGameVFXDelayFloatReferenceValue);
            }

            // These resets run on both branches, so each heart-loss reaction leaves the player not
            // completely corrupted and the dice sound enabled again.
            playerCorruptionStats.SetCompletelyCorrupted(false);
            SetOverrideIsDefeated(false);

            lostHeartDontPlayUsingDiceSFX = false;

            Debug.Log("PlayerLoseHeartCoroutine: End");
        }

        public void OnReceiveCorruptionAndShake()
        {
            // Runs the base corruption handling, then starts the delayed sound and the corruption
            // shake.
            base.OnReceiveCorruption();
            StartCoroutine(TryPlayReceivingCorruptionSFX());
            ReceiveCorruptionShake();
        }

        private IEnumerator TryPlayReceivingCorruptionSFX()
        {
            for (int i = 0; i < 6; i++)
            {
                yield return new WaitForEndOfFrame();
            }

            // Skips the sound when the character has no SFX asset, or while the dice sound from
            // playerActionSFXEventInstance is still playing. The instance is stored in the
            // handler's shared field.
            if (playerData.CurrentCharacter.CharacterSFXData && !ReferenceSingleton<SFXHandler>.Instance.IsSFXPlaying(ref playerActionSFXEventInstance))
            {
                ReferenceSingleton<SFXHandler>.Instance.PlaySFXWithEventInstanceReference(ref ReferenceSingleton<SFXHandler>.Instance.PlayerReceivingCorruptionEventInstance, playerData.CurrentCharacter.CharacterSFXData.ReceivingCorruption);
            }
        }

        public override void OnReceiveFatalDamage()
        {
            // Uses the longer completelyDecayedDuration shake. Die plays once, and its completion
            // callback switches to a looping DieIdle.
            CoroutineUtility.ShakeRoutine(this, animationSkeleton.transform, completelyDecayedDuration, shakeAmount);

            skeletonMeshRenderer.SetRendererFloat(materialPropertyBlock, "_EffectTexAlpha", 1);
            StartCoroutine(lightSprite.material.TweenFloatProperty("_TextTween", 1, 0.4f));

            PlayAnimationForced(AnimationType.Die, AnimationChangeType.StayInTheNewAnimationNotLooping, () =>
            {
                PlayAnimationForced(AnimationType.DieIdle, AnimationChangeType.StayInTheNewAnimationLooping);
            });
        }
    }
}
