/*
 * Adds one configured effect to one or more targets. Each public cast enters the no-interaction
 * state once, calls the virtual DefaultCast for each target, then returns to choose-action after a
 * three-frame wait. The feedback variants pass true for both the blink and the gain VFX/SFX flags.
 * The NoFeedback variants pass false for both. Subclasses hook per-target behaviour by overriding
 * DefaultCast, which every path funnels through.
 */
using System.Collections.Generic;
using UnityEngine;
using NaughtyAttributes;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "DefaultEffectAction", menuName = "Data/Battle/Battle Actions/Enchantment Actions/DefaultEffect Action")]
    public class DefaultEffectAction : BattleAction
    {
        [Header("Effect")]
        [SerializeField] protected Effect effect;
        [Header("Companion")]
        [SerializeField] private bool checkIfACompanionIsAliveToCast;
        /// <summary>
        /// Only consulted when checkIfACompanionIsAliveToCast is set.
        /// </summary>
        [SerializeField, ShowIf("checkIfACompanionIsAliveToCast")] private CurrentCompanions currentCompanions;
        [SerializeField] private bool disableGainEffectSFX;

        public Effect Effect => effect;

        public override bool CheckConditionToBeCasted(bool playerHand, DiceOwnerEnum diceOwnerEnum)
        {
            // With the companion check off this is always true; with it on, at least one active
            // companion is needed.
            return !checkIfACompanionIsAliveToCast || currentCompanions.ActiveCompanions.Count > 0;
        }

        public override void AreaCastTarget(List<GameObject> targets, GameObject source)
        {
            // EffectsValues.NO_VALUE is passed through unchanged to DefaultCast as the amount.
            AreaCastTargetAmount(targets, EffectsValues.NO_VALUE, source);
        }
        public override void AreaCastTargetAmount(List<GameObject> targets, int amount, GameObject source)
        {
            // The state switch wraps the whole loop, not each target. An empty list still enters
            // and leaves no-interaction without applying anything.
            TryEnterNoInteractionState();

            for (int i = 0; i < targets.Count; i++)
                DefaultCast(targets[i], amount, source, true, true);

            TryEnterChooseActionState();
        }

        public void AreaCastTargetNoFeedback(List<GameObject> targets, GameObject source)
        {
            AreaCastTargetAmountNoFeedback(targets, EffectsValues.NO_VALUE, source);
        }
        public void AreaCastTargetAmountNoFeedback(List<GameObject> targets, int amount, GameObject source)
        {
            TryEnterNoInteractionState();

            for (int i = 0; i < targets.Count; i++)
                DefaultCast(targets[i], amount, source, false, false);

            TryEnterChooseActionState();
        }

        private void TryEnterNoInteractionState()
        {
            GameStateManager.Instance.TryEnterNoInteractionState();
        }
        private void TryEnterChooseActionState()
        {
            GameStateManager.Instance.TryEnterChooseActionState(WaitForFramesType.ThreeFrames);
        }

        public override void CastTarget(GameObject target, GameObject source)
        {
            CastTargetAmount(target, EffectsValues.NO_VALUE, source);
        }
        public override void CastTargetAmount(GameObject target, int amount, GameObject source = null)
        {
            TryEnterNoInteractionState();

            DefaultCast(target, amount, source, true, true);

            TryEnterChooseActionState();
        }

        public void CastTargetNoFeedback(GameObject target, GameObject source)
        {
            CastTargetAmountNoFeedback(target, EffectsValues.NO_VALUE, source);
        }
        public void CastTargetAmountNoFeedback(GameObject target, int amount, GameObject source)
        {
            TryEnterNoInteractionState();

            DefaultCast(target, amount, source, false, false);

            TryEnterChooseActionState();
        }

        public virtual void DefaultCast(GameObject target, int amount, GameObject source, bool effectFeedback, bool gainingEffectVFXAndSFX)
        {
            // A zero amount skips the VFX, the effect and the blink, though the caller's state
            // switches still happen.
            if (amount == 0)
                return;

            SpawnVFX(GetVFXOwnerPosition(target), 3f);
            // When disableGainEffectSFX is set, the gain VFX/SFX flag is forced to false even if
            // the caller asked for it.
            target.GetComponent<UnitEffects>().AddEffect(effect, amount, effectFeedback, true, source, disableGainEffectSFX ? false : gainingEffectVFXAndSFX);
            if (effectFeedback)
                target.GetComponent<SpriteControl>().OnBlink();
        }
    }
}
