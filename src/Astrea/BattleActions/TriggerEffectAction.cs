/*
 * Triggers an effect that units already carry. The action is castable only while some active unit
 * has the effect, and valid only on targets that have it. On cast, it asks each target's effects
 * to activate it. Each cast blocks interaction first and re-enters choose-action state after the
 * corruption-update frames.
 */
using NaughtyAttributes;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "TriggerEffectAction", menuName = "Data/Battle/Battle Actions/Enchantment Actions/Trigger Effect Action")]
    public class TriggerEffectAction : BattleAction
    {
        [Header("Trigger Effect Action")]
        [SerializeField] private Effect effect;
        [SerializeField] private CurrentActiveUnits currentActiveUnits;
        [SerializeField] private bool decreaseEffect;
        [SerializeField, ShowIf("decreaseEffect")] private int decreaseEffectAmount;
        [SerializeField] private bool useHalfOfTheEffect;
        [SerializeField] private bool roundedUp;

        #region Getters / Setters

        public Effect Effect { get => effect; }
        public bool DecreaseEffect { get => decreaseEffect; }
        public int DecreaseEffectAmount { get => decreaseEffectAmount; }
        public bool UseHalfOfTheEffect { get => useHalfOfTheEffect; }
        public bool RoundedUp { get => roundedUp; }

        #endregion


        #region Battle

        /// <summary>
        /// Both arguments are ignored; the only test is whether any current active unit has the
        /// effect.
        /// </summary>
        public override bool CheckConditionToBeCasted(bool playerHand, DiceOwnerEnum diceOwnerEnum)
        {
            return currentActiveUnits.IsAnyTargetWithEffect(effect);
        }

        public override bool CheckCondition(GameObject target, int actionValue)
        {
            // The target qualifies only while the effect is active on it; actionValue plays no
            // part.
            return target.GetComponent<UnitEffects>().IsEffectActive(effect, false, true);
        }

        public override void CastTarget(GameObject target, GameObject source)
        {
            DefaultCast(target, source);
        }

        public override void AreaCastTargetAmount(List<GameObject> targets, int amount, GameObject source)
        {
            // Interaction is blocked once for the whole loop. An empty list still passes through
            // both state changes.
            ReferenceSingleton<GameStateManager>.Instance.TryEnterNoInteractionState();
            for (int i = 0; i < targets.Count; i++)
            {
                // The call is made for its activation; its returned value is discarded.
                targets[i].GetComponent<UnitEffects>().IsEffectActiveWithOptionalActivation(effect, false, false);
            }
            // Choose-action state is re-entered once, after every target has been processed.
            ReferenceSingleton<GameStateManager>.Instance.TryEnterChooseActionState(WaitForFramesType.WaitToUpdateCorruptionFrames);
        }

        /// <summary>
        /// Protected so subclasses such as SelflessIgniteAction can trigger after their own steps,
        /// with the same state changes around it.
        /// </summary>
        protected void DefaultCast(GameObject target, GameObject source)
        {
            ReferenceSingleton<GameStateManager>.Instance.TryEnterNoInteractionState();
            target.GetComponent<UnitEffects>().IsEffectActiveWithOptionalActivation(effect, false, false);
            ReferenceSingleton<GameStateManager>.Instance.TryEnterChooseActionState(WaitForFramesType.WaitToUpdateCorruptionFrames);
        }

        #endregion
    }
}
