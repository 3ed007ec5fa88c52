/*
 * Cellarius effect that, when activated, queues a coroutine on the actions queue and switches the
 * game into that state. The coroutine corrupts the owner by the fixed corruptAmount and purifies
 * each active corrupted animal by the effect amount plus half its wave stacks, rounded down.
 * Descriptions combine an end-of-turn clause with the corrupt and purify action texts, and the X
 * form passes -1 in place of the amount.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ForcefulStreamEffect", menuName = "Data/Battle/Effects/Cellarius/ForcefulStream Effect")]
    public class ForcefulStreamEffect : Effect
    {
        [Header("Action Specifics")]
        [SerializeField]
        private CurrentCorruptedAnimals currentCorruptedAnimals;
        [SerializeField]
        private int corruptAmount;

        [Header("Description")]
        [SerializeField]
        private BattleActions.PurifyAction purifyAction;
        [SerializeField]
        private BattleActions.CorruptAction corruptAction;

        [Header("Wave Effect")]
        [SerializeField]
        private Effect waveEffect;

        public int CorruptAmount => corruptAmount;

        protected override string GetEffectDescriptionWithAmountReplacedWithX(string localizedDescription, int amount, GameObject effectOwner)
        {
            return Smart.Format(localizedDescription, localizationManager.GetLocalizedAtTheEndOfYourTurn(false), corruptAction.GetActionDescription(corruptAmount).RemoveLast(), purifyAction.GetActionDescription(-1));
        }

        protected override string GetEffectDescriptionWithAmount(int amount, GameObject effectOwner)
        {
            return Smart.Format(GetLocalizedDescription(), localizationManager.GetLocalizedAtTheEndOfYourTurn(false), corruptAction.GetActionDescription(corruptAmount).RemoveLast(), purifyAction.GetActionDescription(amount));
        }

        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            // The coroutine is only queued here; the SetState call that follows is what switches
            // the game into the actions queue, and the amount is returned unchanged.
            GameStateManager.Instance.ActionsQueueState.EnqueueAfflictionReliefHealbotForcefulStreamAction(ForcefulStreamCoroutine(effectAmount, effectOwner));
            GameStateManager.Instance.SetState(GameStateManager.Instance.ActionsQueueState, false, false);
            return effectAmount;
        }

        private IEnumerator ForcefulStreamCoroutine(int effectAmount, GameObject effectOwner)
        {
            bool vfxEnabled = IsVFXEnabled();
            // Timing depends on whether VFX are on: 0.3 s before and 0.8 s after with VFX,
            // otherwise 0.2 s and 0.6 s.
            yield return new WaitForSeconds(vfxEnabled ? 0.3f : 0.2f);

            if (vfxEnabled)
            {
                PlayEffectActivationSFX();
            }

            SpawnVFXOnPlayerPosition(3);
            // Per-unit sounds are requested only when VFX are off, so they are never requested
            // together with the activation SFX above.
            effectOwner.GetComponent<PlayerCorruptionStats>().Corrupt(corruptAmount, null, CorruptionPurifyModifierEnum.FORCEFULSTREAM, playSFX: !vfxEnabled);
            for (int i = 0; i < currentCorruptedAnimals.activeCorruptedAnimals.Count; i++)
            {
                GameObject corruptedAnimal = currentCorruptedAnimals.activeCorruptedAnimals[i];
                int waveAmount = corruptedAnimal.GetComponent<UnitEffects>().IsEffectActiveGetAmount(waveEffect);
                // Wave stacks add half, rounded down: with an effect amount of 4 and 5 wave stacks
                // the animal is purified by 4 + 2 = 6; with no wave stacks it is purified by 4.
                corruptedAnimal.GetComponent<CorruptedAnimalCorruptionStats>().Purify(effectAmount + Mathf.FloorToInt((float)waveAmount / 2), playSFX: !vfxEnabled);
            }

            yield return new WaitForSeconds(vfxEnabled ? 0.8f: 0.6f);
        }
    }
}
