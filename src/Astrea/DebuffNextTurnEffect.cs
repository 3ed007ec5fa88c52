/*
 * Austra effect that, when activated, waits 0.4 seconds on the shared coroutine handler, adds a
 * configured debuff effect to its owner with the same amount, and returns 0 to the caller.
 */
using GalreNia;
using UnityEngine;
using UnityEngine.Events;

namespace Astrea
{
    [CreateAssetMenuAttribute(fileName = "DebuffNextTurnEffect", menuName = "Data/Battle/Effects/Austra/DebuffNextTurn Effect")]
    public class DebuffNextTurnEffect : Effect
    {
        [SerializeField]
        private Effect debuffNextTurnEffect;

        public override int ActivateEffect(int amount, GameObject effectOwner)
        {
            ApplyDebuff(amount, effectOwner);
            return 0;
        }

        private void ApplyDebuff(int amount, GameObject effectOwner)
        {
            // The component is fetched before the delay and captured by the callback.
            UnitEffects unitEffects = effectOwner.GetComponent<UnitEffects>();
            InvokeAlternatives.Invoke(CoroutineHandler.Instance, 0.4f, new UnityAction(() =>
            {
                unitEffects.AddEffect(debuffNextTurnEffect, amount);
            }));
        }
    }
}
