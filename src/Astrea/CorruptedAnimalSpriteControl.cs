/*
 * Drives an enemy's skeleton animation from its CorruptedAnimalData. Initialize or
 * SetCorruptedAnimalData must run first: they fill the animation and misc data and spawn the
 * skeleton that every later method uses. Attacks run as coroutines that fire the hit callback
 * halfway through the chosen animation and finish when it ends. The stripe shader value is kept in
 * stripeAmount so it survives a skeleton respawn. Fatal damage leads through the defeat to one of
 * three leaving paths. The flee and vanish paths end by turning the unit's GameObject off.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// An enemy's skeleton: takes its animations from the enemy data, plays the attack with the hit
    /// at its middle, and plays how the animal leaves once purified.
    /// </summary>
    public class CorruptedAnimalSpriteControl : SpriteControl
    {
        /// <summary>
        /// Shader float written through the renderer's property block on every stripe update.
        /// </summary>
        private const string stripePropertyName = "_StripeAmount";

        [Header("Purified Animation")]
        [SerializeField] private float fleeAwayDistance = 20f;
        [SerializeField] private float fleeAwayDuration = 1f;
        [SerializeField] private float vanishDuration = 0.5f;

        [Header("Light")]
        [SerializeField] private Color blueLightColor = new Color(0.4f, 0.6f, 1f, 1f);

        private CorruptedAnimalData corruptedAnimalData;
        private CorruptedAnimalCorruptionStats corruptedAnimalCorruptionStats;
        /// <summary>
        /// When set, the unit stays in place after defeat instead of playing its leaving animation.
        /// </summary>
        private bool disablePurifiedAnimationForTutorial;
        /// <summary>
        /// Last stripe value applied. It is the start of the next tween and is reapplied after a
        /// skeleton respawn.
        /// </summary>
        private float stripeAmount;

        public CorruptedAnimalData CorruptedAnimalData => corruptedAnimalData;

        /// <summary>
        /// A unit that joins mid-battle (startBattleInitialize false) shows its appearing animation
        /// before the idle loop.
        /// </summary>
        public void Initialize(CorruptedAnimalData corruptedAnimalData, CorruptedAnimalCorruptionStats corruptedAnimalCorruptionStats, bool startBattleInitialize)
        {
            this.corruptedAnimalCorruptionStats = corruptedAnimalCorruptionStats;
            SetCorruptedAnimalData(corruptedAnimalData);

            if (!startBattleInitialize)
            {
                // Starting plays even over a running animation, and ReturnToIdleAnimation goes to
                // idle once it ends.
                PlayAnimationForced(AnimationType.Starting, AnimationChangeType.ReturnToIdleAnimation);
            }
        }

        /// <summary>
        /// Swaps the enemy's look for the one of another data asset, keeping the skeleton where it
        /// stands.
        /// </summary>
        public void SetCorruptedAnimalData(CorruptedAnimalData corruptedAnimalData)
        {
            this.corruptedAnimalData = corruptedAnimalData;
            // The attack, purify and defeat code below reads these three fields.
            animationData = corruptedAnimalData.AnimationData;
            enableUnitsMiscData = corruptedAnimalData.EnableUnitsMiscData;
            unitsMiscData = corruptedAnimalData.UnitsMiscData;

            // The old skeleton's position is taken before respawning, so swapping data mid-battle
            // doesn't move the enemy. The first time, with no skeleton yet, this transform's
            // position is used instead.
            Vector3 skeletonPosition = skeletonTransform != null ? skeletonTransform.position : transform.position;
            SpawnSkeletonAnimation();
            skeletonTransform.position = skeletonPosition;
            // Reapplies the stored stripe value to the skeleton just spawned.
            TweenStripeEffectInstant(stripeAmount);
        }

        public void SetDisablePurifiedAnimationForTutorial(bool value)
        {
            disablePurifiedAnimationForTutorial = value;
        }

        public void SetLightToBlue()
        {
            if (lightSprite != null)
            {
                lightSprite.color = blueLightColor;
            }
        }

        #region Attack
        /// <summary>
        /// Plays the attack (or the animation the enemy's data picks), runs the action at the
        /// middle of it and ends when the animation is over.
        /// </summary>
        public IEnumerator PlayAttackAnimation(AnimationType animationType, Action attackAction, bool overCorruptionAttack)
        {
            AnimationType attackAnimationType = animationType;
            AnimationChangeType animationChangeType = AnimationChangeType.ReturnToIdleAnimation;

            if (animationData != null)
            {
                // Custom attack logic applies to normal attacks always, and to over-corruption
                // attacks only when the data opts in.
                if (animationData.EnableCustomAttackAnimationLogic && (!overCorruptionAttack || animationData.UseCustomAttackAnimationLogicOnOverCorruptionAttack))
                {
                    AnimationType customAnimationType = animationData.GetCustomAttackAnimationType(this, corruptedAnimalData.EnemySFXData);
                    // A Null result keeps the requested animation.
                    if (customAnimationType != AnimationType.Null)
                    {
                        attackAnimationType = customAnimationType;
                    }
                }

                if (animationData.EnableCustomAttackAnimationChangeType)
                {
                    animationChangeType = animationData.CustomAttackAnimationChangeType;
                }

                // This can override the change type set just above, leaving the enemy in the
                // attack's last pose instead of returning to idle.
                if (overCorruptionAttack && animationData.DontReturnToPreviousAnimationAfterOverCorruptAnimation)
                {
                    animationChangeType = AnimationChangeType.StayInTheNewAnimationNotLooping;
                }

                animationData.OnActivateDice(gameObject);
            }

            // The completion callback sets this, and the loop at the end waits on it.
            bool animationEnded = false;
            PlayAnimationForced(attackAnimationType, animationChangeType, () => animationEnded = true);

            // The hit lands halfway: a 1.2 s attack calls attackAction at 0.6 s. A duration of
            // zero or less calls it at once.
            float duration = GetAnimationDuration(attackAnimationType);
            if (duration > 0)
            {
                yield return new WaitForSeconds(duration / 2f);
            }

            attackAction?.Invoke();

            // Waits frame by frame so a caller yielding on this coroutine resumes after the whole
            // animation, not just the hit.
            while (!animationEnded)
            {
                yield return null;
            }
        }

        public IEnumerator PlayAnimationForcedCoroutine(AnimationType animationType, AnimationChangeType animationChangeType, Action afterAnimationAction = null)
        {
            bool animationEnded = false;
            PlayAnimationForced(animationType, animationChangeType, () => animationEnded = true);

            while (!animationEnded)
            {
                yield return null;
            }

            afterAnimationAction?.Invoke();
        }

        /// <summary>
        /// Same as the coroutine, started on the given runner.
        /// </summary>
        public Coroutine PlayAnimationForcedCoroutine(MonoBehaviour coroutineRunner, AnimationType animationType, AnimationChangeType animationChangeType, Action afterAnimationAction = null)
        {
            // The coroutine belongs to the runner's GameObject, so LeaveBattle turning this unit
            // off doesn't stop it.
            return coroutineRunner.StartCoroutine(PlayAnimationForcedCoroutine(animationType, animationChangeType, afterAnimationAction));
        }
        #endregion

        #region Stripe Effect
        /// <summary>
        /// Moves the stripe (hatching) shader value from where it is to the target along the curve.
        /// </summary>
        public void TweenStripeEffect(float duration, AnimationCurve animationCurve, float targetValue)
        {
            // Runs on this object, so turning it off in LeaveBattle stops an unfinished tween.
            StartCoroutine(TweenStripeEffectCoroutine(duration, animationCurve, targetValue));
        }

        private IEnumerator TweenStripeEffectCoroutine(float duration, AnimationCurve animationCurve, float targetValue)
        {
            // Starts from the value last applied, not from zero.
            float startingValue = stripeAmount;
            yield return CoroutineUtility.CurveRoutine(duration, animationCurve, (t, v) =>
            {
                // LerpUnclamped lets a curve that overshoots carry the value past the target:
                // start 0, target 1 and a curve value of 1.2 give 1.2.
                TweenStripeEffectInstant(Mathf.LerpUnclamped(startingValue, targetValue, v));
            });
            // Sets the exact target after the curve, whatever its last sample was.
            TweenStripeEffectInstant(targetValue);
        }

        private void TweenStripeEffectInstant(float value)
        {
            stripeAmount = value;
            // Without a renderer only the stored value changes; SetCorruptedAnimalData reapplies
            // it after spawning.
            if (skeletonMeshRenderer != null)
            {
                skeletonMeshRenderer.SetRendererFloat(materialPropertyBlock, stripePropertyName, value);
            }
        }
        #endregion

        #region Corruption Reactions
        /// <summary>
        /// Purifying hurts an enemy: it flinches unless its data handles the hit itself.
        /// </summary>
        public override void OnReceivePurify()
        {
            PlayVisualEffect(VisualEffectType.Purify);
            // A true return means the data has handled the hit itself, so the flinch is skipped.
            // The purify effect plays either way.
            if (animationData != null && animationData.OnReceivePurify(this, corruptedAnimalCorruptionStats))
            {
                return;
            }
            // The flinch never cuts into an attack, skill, critical or dodge animation.
            PlayAnimationForcedIfSpecificAnimationIsNotPlaying(AnimationType.ReceiveDamage, new AnimationType[] { AnimationType.Attack, AnimationType.Skill, AnimationType.Critical, AnimationType.Dodge }, AnimationChangeType.ReturnToIdleAnimation);
        }

        public override void OnReceiveFatalDamage()
        {
            // The parameterless override counts as a normal defeat, not one caused by the boss
            // falling.
            OnReceiveFatalDamage(false);
        }

        /// <summary>
        /// The enemy is purified: it plays its defeat, then leaves as its data says (flees away,
        /// vanishes or stays in place). A minion that falls with its boss leaves at once.
        /// </summary>
        public void OnReceiveFatalDamage(bool minionDefeatedByBossDefeat)
        {
            // Raised first, so it fires on every path below, the minion one included.
            if (enableUnitsMiscData && unitsMiscData.EnableOnReceiveFatalDamageVoidEvent)
            {
                unitsMiscData.OnReceiveFatalDamage.Raise();
            }

            if (minionDefeatedByBossDefeat)
            {
                // Skips the Die animation and any vanish sound; the unit is gone after
                // vanishDuration.
                StartCoroutine(VanishCoroutine());
                return;
            }

            if (animationData != null && animationData.EnableCustomBeingPurifiedAnimationCoroutine)
            {
                // Custom purification replaces the Die animation. The leaving animation still
                // follows unless the tutorial flag is set.
                StartCoroutine(CustomBeingPurifiedCoroutine());
                return;
            }

            // Die holds its last frame, and the callback chooses what follows.
            PlayAnimationForced(AnimationType.Die, AnimationChangeType.StayInTheNewAnimationNotLooping, () =>
            {
                // Without animation data there is no leaving style to read, so, as in the
                // tutorial, the animal stays on the field looping DieIdle.
                if (disablePurifiedAnimationForTutorial || animationData == null)
                {
                    PlayAnimationForced(AnimationType.DieIdle, AnimationChangeType.StayInTheNewAnimationLooping);
                    return;
                }

                PlayPurifiedAnimation();
            });
        }

        private IEnumerator CustomBeingPurifiedCoroutine()
        {
            yield return animationData.CustomBeingPurifiedAnimationCoroutine(this);
            if (!disablePurifiedAnimationForTutorial)
            {
                PlayPurifiedAnimation();
            }
        }

        private void PlayPurifiedAnimation()
        {
            EnemySFXData enemySFXData = corruptedAnimalData.EnemySFXData;
            // Any value other than FleeAway or Vanish keeps the animal on the field, idling.
            switch (animationData.AnimalPurifiedAnimation)
            {
                case AnimalPurifiedAnimation.FleeAway:
                    // Each sound plays only when an SFX asset is set and its own flag is on.
                    if (enemySFXData && enemySFXData.EnablePurifiedRunAway)
                    {
                        ReferenceSingleton<SFXHandler>.Instance.PlaySFX(enemySFXData.PurifiedRunAway);
                    }
                    StartCoroutine(FleeAwayCoroutine());
                    break;
                case AnimalPurifiedAnimation.Vanish:
                    if (enemySFXData && enemySFXData.EnableVanish)
                    {
                        ReferenceSingleton<SFXHandler>.Instance.PlaySFX(enemySFXData.Vanish);
                    }
                    StartCoroutine(VanishCoroutine());
                    break;
                default:
                    if (enemySFXData && enemySFXData.EnablePurified)
                    {
                        ReferenceSingleton<SFXHandler>.Instance.PlaySFX(enemySFXData.Purified);
                    }
                    PlayAnimationForced(AnimationType.Idle, AnimationChangeType.StayInTheNewAnimationLooping);
                    break;
            }
        }

        private IEnumerator FleeAwayCoroutine()
        {
            PlayAnimationForced(AnimationType.Idle, AnimationChangeType.StayInTheNewAnimationLooping);
            Vector3 startingPosition = skeletonTransform.position;
            // With the default values the skeleton slides 20 units to the right over 1 s along a
            // linear curve, while looping idle.
            Vector3 finalPosition = startingPosition + Vector3.right * fleeAwayDistance;
            yield return CoroutineUtility.CurveRoutine(fleeAwayDuration, CoroutineUtility.LinearCurve(), (t, v) =>
            {
                // Only the skeleton moves; this GameObject keeps its position.
                skeletonTransform.position = Vector3.Lerp(startingPosition, finalPosition, v);
            });
            LeaveBattle();
        }

        private IEnumerator VanishCoroutine()
        {
            yield return new WaitForSeconds(vanishDuration);
            // The optional data hook runs after the wait and before the unit is turned off.
            if (animationData != null && animationData.EnableAfterVanishAnimationLogic)
            {
                animationData.AfterVanishAnimationLogic(this);
            }
            LeaveBattle();
        }

        /// <summary>
        /// The purified animal is gone from the field: its skeleton is hidden and the unit is turned
        /// off (it already left the active enemies when it was defeated).
        /// </summary>
        private void LeaveBattle()
        {
            skeletonTransform.gameObject.SetActive(false);
            // Turning this GameObject off also ends any coroutine still running on it, such as a
            // stripe tween.
            gameObject.SetActive(false);
        }
        #endregion
    }
}
