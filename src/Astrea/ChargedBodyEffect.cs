/*
 * Describes and runs an effect that purifies a random active corrupted animal by the effect amount
 * and then shrinks itself by decreaseChargedBodyAmount, but only when at least one enemy is
 * active. Both description paths format the same localized template with a "light shield or
 * barrier" phrase and the purify action's text, then append the capitalized "then decrease" line.
 * ActivateEffect puts a frame-waiting coroutine on the game state's action queue and then switches
 * into that queue state.
 */
using System.Collections;
using System.Collections.Generic;
using Febucci.UI.Core;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;
using UnityEngine.PlayerLoop;
using UnityEngine.SocialPlatforms;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ChargedBodyEffect", menuName = "Data/Battle/Effects/Hevelius/ChargedBody Effect")]
    public class ChargedBodyEffect : Effect
    {
        [Header("Charged Body")]
        [SerializeField] private CurrentActiveUnits currentActiveUnits;
        [SerializeField] private int decreaseChargedBodyAmount;
        [SerializeField] private BattleActions.BattleAction playerBattleAction;
        [SerializeField] private BattleActions.BattleAction companionBattleAction;
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;

        [Header("Description")] [SerializeField]
        private BattleActions.PurifyAction purifyAction;
        [SerializeField] private EffectsList effectsList;
        
        protected override string GetEffectDescriptionWithAmountReplacedWithX(string localizedDescription, int amount, GameObject effectOwner)
        {
            // Passing -1 to the purify action gets its description with the amount shown as X; the
            // amount argument is not used on this path.
            string descriptionStringWithX = Smart.Format(localizedDescription, GetEffectOrEffectDescription(), purifyAction.GetActionDescription(-1)) + "\n";

            string chargedBodyDecreaseDescription = localizationManager.GetLocalizedThenDecreaseEffect(this, decreaseChargedBodyAmount);

            descriptionStringWithX += chargedBodyDecreaseDescription.UppercaseFirst();
            
            return descriptionStringWithX;;
        }

        protected override string GetEffectDescriptionWithAmount(int amount, GameObject effectOwner)
        {
            string descriptionString = Smart.Format(GetLocalizedDescription(), GetEffectOrEffectDescription(), purifyAction.GetActionDescription(amount)) + "\n";
                
            string chargedBodyDecreaseDescription = localizationManager.GetLocalizedThenDecreaseEffect(this, decreaseChargedBodyAmount);            
            descriptionString += chargedBodyDecreaseDescription.UppercaseFirst();
            
            return descriptionString;
        }

        private string GetEffectOrEffectDescription()
        {
            string defense = Smart.Format(localizationManager.GetLocalizedString("TwoEffectsOr"), effectsList.LightShieldEffect.GetEffectName(), effectsList.BarrierEffect.GetEffectName());
                
            return defense;
        }

        protected override string GetLocalizedDescription()
        {
            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("WheneverEffectIsAppliedPlayerSentinels");
        }

        /// <summary>
        /// Initialization only forwards to EffectIncreased, so the first application and any later
        /// increase do the same thing: play the second VFX.
        /// </summary>
        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            EffectIncreased(effectAmount, effectOwner, source);
        }

        public override void EffectIncreased(int effectAmount, GameObject effectOwner, GameObject source)
        {
            SpawnSecondVFX(3);
        }

        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            // With no enemy there is nothing to purify, so the amount comes back unchanged and no
            // decrease is applied.
            if (!currentCorruptedAnimals.IsAnyEnemyActive())
            {
                return effectAmount;
            }
            
            effectOwner.GetComponent<UnitEffects>().IsEffectActive(this, true);

            GameObject enemy = currentCorruptedAnimals.activeCorruptedAnimals.PickRandom();
            CorruptionStats stats = enemy.GetComponent<CorruptionStats>();

            // Purifies by the full current amount, with no source and no modifier.
            stats.Purify(effectAmount, null, CorruptionPurifyModifierEnum.NONE, true);
            SpawnThirdVFX(GetVFXOwnerPosition(enemy.gameObject), 3);
            
            if (IsVFXEnabled())
            {
                PlayEffectActivationSFX();
            }

            // The wait is enqueued first, and the game then switches into the actions-queue state,
            // so the coroutine is already in the queue when that state runs.
            ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(WaitFewFramesToCheckIfEnemyWasDefeated());
            ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
            
            // Returns the reduced amount; for example, amount 5 with decreaseChargedBodyAmount 2
            // returns 3.
            return effectAmount - decreaseChargedBodyAmount;
        }

        private IEnumerator WaitFewFramesToCheckIfEnemyWasDefeated()
        {
            // This exists to prevent that when this purify defeats the current target, the UnitEffects events don't run chaotically
            
            int frames = ReferenceSingleton<BattleHandler>.Instance.FramesToWaitToUpdateCorruption + 2;
            // Waits for BattleHandler's corruption-update frame count plus two more; with a count
            // of 3, that is 5 WaitForFixedUpdate yields.
            for (int i = 0; i < frames; i++)
            {
                yield return new WaitForFixedUpdate();
            }
        }
    }
}
