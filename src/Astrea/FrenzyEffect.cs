/*
 * Cellarius effect that, when activated, queues a short sequence on the actions queue. The
 * sequence removes this effect from its owner and adds FrenzyActiveEffect in its place, with no
 * value, no feedback and effect callbacks enabled.
 */
using System.Collections;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "FrenzyEffect", menuName = "Data/Battle/Effects/Cellarius/Frenzy Effect")]
    public class FrenzyEffect : Effect
    {
        [SerializeField]
        private PlayerEffectsList playerEffectsList;

        public override int ActivateEffect(int amount, GameObject effectOwner)
        {
            UnitEffects unitEffects = effectOwner.GetComponent<UnitEffects>();
            GameStateManager.Instance.ActionsQueueState.EnqueueAction(FrenzyCoroutine(unitEffects));
            GameStateManager.Instance.SetActionsQueueState();
            return amount;
        }

        private IEnumerator FrenzyCoroutine(UnitEffects unitEffects)
        {
            yield return new WaitForSeconds(0.2f);

            // The removal comes before the add, 0.2 s into the queued action, and a 0.6 s pause
            // follows.
            unitEffects.IsEffectActiveRemoveEffect(this, false);
            unitEffects.AddEffect(playerEffectsList.FrenzyActiveEffect, EffectsValues.NO_VALUE, effectFeedback: false, callEffectsCallbacks: true);

            yield return new WaitForSeconds(0.6f);
        }
    }
}
