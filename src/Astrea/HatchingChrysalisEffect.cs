/*
 * Each activation lowers the chrysalis stack by one and strips every purify-sensitive effect from
 * the owner. The activation that starts at exactly 1 also queues a hatching sequence. That
 * sequence fades the stripe effect, fires SFX and VFX on independent timers, forces the skill
 * animation, and on completion returns to looping idle and restores the stripe. It then waits
 * before the queue moves on. The serenity and purify-sensitive helpers are public so other code
 * can trigger them on the same owner.
 */
using Astrea.BattleActions;
using GalreNia;
using System.Collections;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenuAttribute(fileName = "HatchingChrysalisEffect", menuName = "Data/Battle/Effects/Enemy/WitheredChrysalis Effect")]
    public class HatchingChrysalisEffect : Effect
    {
        /// <summary>
        /// Delays, in seconds, for the hatching VFX and SFX (measured from the start of the
        /// sequence) and for the wait after the animation.
        /// </summary>
        [SerializeField]
        private float delayToVFX = 0.5f;
        [SerializeField]
        private float delayToSFX = 0.5f;
        [SerializeField]
        private float delayAfterAnimation = 0.8f;
        [Header("Withered Chrysalis")]
        [SerializeField]
        private DefaultEffectAction serenityAction;
        [SerializeField]
        private Effect purifySensitive;
        protected override string GetEffectDescriptionWithAmount(int amount, GameObject effectOwner)
        {
            // Placeholders: {0} is the stack and {1} is the purify-sensitive effect received once.
            // A second line adds the end-of-turn phrase and the lose-all-purify-sensitive text.
            return Smart.Format(GetLocalizedDescription(), amount, localizationManager.GetLocalizedEnemyEffectOwnerReceiveEffectFormatted(purifySensitive, 1))
                + "\n" + localizationManager.GetLocalizedAtTheEndOfEnemiesTurn(true) + localizationManager.GetLocalizedLoseAllEffect(purifySensitive).LowercaseFirst();
        }

        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            UnitEffects unitEffects = effectOwner.GetComponent<UnitEffects>();
            // Decreases first, but the check below uses the incoming value, so effectAmount 1
            // means this activation used the last stack.
            unitEffects.IsEffectActiveGetAmountAndDecreaseEffect(this, 1);
            // Purify-sensitive effects are cleared on every activation, not only on the final one.
            RemoveAllPurifySensitive(effectOwner);
            if (effectAmount == 1)
            {
                ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(LeaveCocoonAnimation(effectOwner));
                ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
            }
            return effectAmount;
        }

        private IEnumerator LeaveCocoonAnimation(GameObject effectOwner)
        {
            CorruptedAnimalSpriteControl corruptedAnimalSpriteControl = effectOwner.GetComponent<CorruptedAnimalSpriteControl>();
            corruptedAnimalSpriteControl.TweenStripeEffect(0.4f, CoroutineUtility.LinearCurve(), 0f);
            // These timers run alongside the animation coroutine, so the SFX and VFX land partway
            // through the skill animation and the sequence does not wait for them.
            InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance, delayToSFX,
                () =>
                {
                    PlayEffectActivationSFX();
                });
            InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance, delayToVFX, 
                () =>
                {
                    SpawnVFX(GetVFXOwnerPosition(effectOwner), 10f);
                });
            // The callback runs when the non-looping skill animation ends: it switches to looping
            // idle and tweens the stripe back to 1.
            yield return ReferenceSingleton<CoroutineHandler>.Instance.StartCoroutine(corruptedAnimalSpriteControl.PlayAnimationForcedCoroutine(AnimationType.Skill, AnimationChangeType.StayInTheNewAnimationNotLooping,
                () =>
                {
                    corruptedAnimalSpriteControl.PlayAnimation(AnimationType.Idle, AnimationChangeType.StayInTheNewAnimationLooping);
                    corruptedAnimalSpriteControl.TweenStripeEffect(0.5f, CoroutineUtility.LinearCurve(), 1f);
                }));
            yield return new WaitForSeconds(delayAfterAnimation);
        }

        public void IncreaseSerenity(GameObject effectOwner)
        {
            serenityAction.CastTargetAmount(effectOwner, 1);
        }

        public void RemoveAllPurifySensitive(GameObject effectOwner)
        {
            effectOwner.GetComponent<UnitEffects>().RemoveEffect(purifySensitive, true);
        }
    }
}
