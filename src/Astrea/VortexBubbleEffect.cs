/*
 * Cellarius effect with an inclusive threshold test on purify or corrupt amounts. When activated,
 * it queues a coroutine that runs before the other queued actions, spends one stack, and purifies
 * or corrupts its owner by the effect amount. The corruptedBubble flag picks both the direction
 * and the word shown in the description. ActivateEffect only queues the coroutine and doesn't
 * change the game state itself.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenuAttribute(fileName = "VortexBubbleEffect", menuName = "Data/Battle/Effects/Cellarius/VortexBubble Effect")]
    public class VortexBubbleEffect : Effect
    {
        [Header("Action Specifics")]
        [SerializeField]
        private int purifyCorruptAmountToTrigger;
        [SerializeField]
        private bool corruptedBubble;

        public int PurifyCorruptAmountToTrigger => purifyCorruptAmountToTrigger;
        public bool CorruptedBubble => corruptedBubble;

        protected override string GetEffectDescriptionWithAmountReplacedWithX(string localizedDescription, int amount, GameObject effectOwner)
        {
            // The X form passes the localized X text and the amount form passes the number as a
            // string, so both share one formatter.
            return GetVortexBubbleBaseDescription(localizationManager.GetLocalizedX());
        }

        protected override string GetEffectDescriptionWithAmount(int amount, GameObject effectOwner)
        {
            return GetVortexBubbleBaseDescription(amount.ToString());
        }

        public string GetVortexBubbleBaseDescription(string effectAmount)
        {
            string desc = GetLocalizedDescription();
            string getLocalizedRemoveEffect = LocalizationManager.Instance.GetLocalizedThenDecreaseEffect(this, 1, false);
            return Smart.Format(desc, purifyCorruptAmountToTrigger, localizationManager.GetLocalizedPurifyOrCorruptionWord(!corruptedBubble), effectAmount, getLocalizedRemoveEffect);
        }

        public bool CheckVortexBubbleEffect(int purifyCorruptAmount)
        {
            // The threshold is inclusive: with a threshold of 5, an amount of 5 returns true and 4
            // returns false.
            return purifyCorruptAmount >= purifyCorruptAmountToTrigger;
        }

        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            int effectAmountCopy = effectAmount;
            // Queued to run before all other queued actions; unlike effects that call SetState,
            // nothing here switches the game state.
            GameStateManager.Instance.ActionsQueueState.EnqueueOnBeforeAllActionsAction(VortexBubbleCoroutine(effectAmountCopy, effectOwner));
            return effectAmount;
        }

        private IEnumerator VortexBubbleCoroutine(int purifyCorruptAmount, GameObject effectOwner)
        {
            // One stack is removed before any purify or corrupt happens, which matches the
            // decrease-by-one clause in the description.
            effectOwner.GetComponent<UnitEffects>().IsEffectActiveAndDecreaseEffect(this, 1, false, true);
            yield return new WaitForEndOfFrame();

            yield return new WaitForEndOfFrame();
            CorruptionStats corruptionStats = effectOwner.GetComponent<CorruptionStats>();
            if (!corruptedBubble)
            {
                // A purifying bubble does nothing, not even VFX, when the owner has no corruption.
                if (corruptionStats.CurrentCorruption > 0)
                {
                    SpawnVFXAndPlaySFX(effectOwner);
                    corruptionStats.Purify(purifyCorruptAmount);
                }
            }
            else
            {
                // Corrupted animals are only corrupted further if they already carry some
                // corruption; any other owner is corrupted unconditionally.
                if (corruptionStats is CorruptedAnimalCorruptionStats)
                {
                    if (corruptionStats.CurrentCorruption > 0)
                    {
                        SpawnVFXAndPlaySFX(effectOwner);
                        corruptionStats.Corrupt(purifyCorruptAmount);
                    }
                }
                else
                {
                    SpawnVFXAndPlaySFX(effectOwner);
                    corruptionStats.Corrupt(purifyCorruptAmount);
                }
            }
            yield return new WaitForSeconds(0.2f);
        }

        private void SpawnVFXAndPlaySFX(GameObject effectOwner)
        {
            // The activation sound plays only with VFX enabled, while SpawnVFX is called either
            // way.
            if (IsVFXEnabled())
            {
                PlayEffectActivationSFX();
            }

            SpawnVFX(GetVFXOwnerPosition(effectOwner), 3);
        }
    }
}
