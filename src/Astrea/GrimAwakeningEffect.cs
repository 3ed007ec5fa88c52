/*
 * Counts its stack down by one on each activation. When the count reaches zero it queues a routine
 * that flashes and removes the effect, plays its VFX and SFX, waits, and then casts the doom
 * action on the owner for the configured doomAmount. Each wait uses a different delay field
 * depending on whether VFX is enabled, so the pacing changes when effects are turned off.
 */
using Astrea.BattleActions;
using GalreNia.Events;
using System.Collections;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenuAttribute(fileName = "GrimAwakeningEffect", menuName = "Data/Battle/Effects/Enemy/GrimAwakening Effect")]
    public class GrimAwakeningEffect : Effect
    {
        [Header("Doom")]
        [SerializeField]
        private int doomAmount;
        [SerializeField]
        private DefaultEffectAction doomAction;
        [SerializeField]
        private float delayToApplyDoom;
        [SerializeField]
        private float delayToApplyDoomWithVFX;
        [SerializeField]
        private float delayToSpawnVFX;
        [SerializeField]
        private float delayAfterDoomVFX;
        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            string description = GetLocalizedDescription();
            // Formats the doom effect as received by the owner, drops its last character and
            // upper-cases its first letter. Russian then lower-cases it again to suit its
            // template.
            string doomEffectFormatted = localizationManager.GetLocalizedEnemyEffectOwnerReceiveEffectFormatted(doomAction.Effect, doomAmount).RemoveLast().UppercaseFirst();
            if (LanguagesIndexes.IsCurrentLanguageRussian())
            {
                doomEffectFormatted = doomEffectFormatted.LowercaseFirst();
            }
            // Template placeholders: {0} is the doom text and {1} is the turns remaining.
            return Smart.Format(description, doomEffectFormatted, amount);
        }

        public override int ActivateEffect(int amount, GameObject effectOwner)
        {
            // Count after this activation; for example, amount 1 gives 0, which triggers the doom.
            int newAmount = amount - 1;

            effectOwner.GetComponent<UnitEffects>().IsEffectActiveAndDecreaseEffect(this, 1, true, false);

            if (newAmount == 0)
            {
                // The routine receives doomAmount, not the effect's own stack.
                ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(ApplyEmpower(effectOwner, doomAmount));
                ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
            }

            return amount;
        }

        private IEnumerator ApplyEmpower(GameObject effectOwner, int amount)
        {
            // With VFX disabled, the routine starts without the spawn delay.
            float spawnDelay = IsVFXEnabled() ? delayToSpawnVFX : 0f;
            yield return new WaitForSeconds(spawnDelay);
            UnitEffects unitEffects = effectOwner.GetComponent<UnitEffects>();
            unitEffects.IsEffectActive(this, true, true);
            // The effect is removed before doom is applied, so the countdown cannot fire a second
            // time.
            unitEffects.IsEffectActiveRemoveEffect(this);
            SpawnVFX(GetVFXOwnerPosition(effectOwner), 4f);
            if(IsVFXEnabled())
                PlayEffectActivationSFX();
            float delay = IsVFXEnabled() ? delayToApplyDoomWithVFX : delayToApplyDoom;
            yield return new WaitForSeconds(delay);

            // The doom action is cast on the effect owner itself, with the doomAmount passed in.
            doomAction.CastTargetAmount(effectOwner, amount);

            yield return new WaitForSeconds(delayAfterDoomVFX);
        }
    }
}
