/*
 * Counting effect that triggers Astrium once its amount reaches amountToTriggerAstrium. Initialize
 * and ActivateEffect both route through EffectIncreased. Below the threshold it plays the normal
 * feedback. At or above it runs the trigger: Astrium omens, a purify omen, extra player effects
 * and achievement progress, then it spends the threshold from the stack and adds Catalyst. The
 * text shows the threshold, the purify action's description for purifyAmount, and the threshold
 * again.
 */
using UnityEngine.Localization;

namespace Astrea
{
    using GalreNia;
    using Astrea.BattleActions;
    using Febucci.UI.Core;
    using UnityEngine;

    [CreateAssetMenu(fileName = "AstriumEffect", menuName = "Data/Battle/Effects/Orion/Astrium Effect")]
    public class AstriumEffect : Effect
    {
        [Header("Astrium")]
        [SerializeField] private int amountToTriggerAstrium;
        [SerializeField] private OmenLogic omenLogic;
        [SerializeField] private int purifyAmount;
        [SerializeField] private OrionOmensHandler orionOmensHandler;

        [Header("Description")]
        [SerializeField] private PurifyAction purifyAction;

        [Header("Catalyst")]
        [SerializeField] private PlayerEffectsList playerEffectsList;

        [Header("Effects To Activate On Astrium Triggered")]
        [SerializeField] private Effect[] effectsToActivateOnTickTriggered;

        [Header("Achievement")]
        [SerializeField] private AchievementData astriumSpecialistAchievementData;
        [SerializeField] private PlayerDiceHolder playerDiceHolder;
        
        #region Description

        public int AmountToTriggerAstrium => amountToTriggerAstrium;

        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            // The threshold text fills both the first and the last placeholder.
            return localizationManager.GetLocalizedWhenReachEffectActivateBaseFormatted(GetAstriumTriggerModifierText(), this, purifyAction.GetActionDescription(purifyAmount), GetAstriumTriggerModifierText());
        }

        private string GetAstriumTriggerModifierText()
        {
            return amountToTriggerAstrium.ToString();
        }
        
        private int GetAstriumTriggerReducerEffectAmount(bool activateFeedback)
        {
            return 0;
        }

        #endregion

        #region Turn Actions
        
        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            EffectIncreased(effectAmount, effectOwner, source);
        }

        public override void EffectIncreased(int effectAmount, GameObject effectOwner, GameObject source)
        {
            // The trigger runs at most once per call: with a threshold of 5 and an amount of 12,
            // the body runs once and the stack is decreased by 5 only.
            if (effectAmount >= amountToTriggerAstrium)
            {
                var playerEffects = effectOwner.GetComponent<PlayerEffects>();
                orionOmensHandler.ActivateAstriumActivatedOmens();
                
                // The purify omen gets no battle action and no source; purifyAmount is its only
                // input.
                omenLogic.ActivateOmen(null, purifyAmount, null, null);
                
                for (int i = 0; i < effectsToActivateOnTickTriggered.Length; i++)
                {
                    playerEffects.IsEffectActiveWithActivation(effectsToActivateOnTickTriggered[i]);
                }

                // Progress stops being counted once the achievement is unlocked; the counter lives
                // on the PlayerDiceHolder asset.
                if (!astriumSpecialistAchievementData.IsUnlocked())
                {
                    playerDiceHolder.AstriumActivatedAmount++;
                    if (playerDiceHolder.AstriumActivatedAmount >= astriumSpecialistAchievementData.AchievementVariableAmount)
                    {
                        astriumSpecialistAchievementData.Unlock(true);
                    }
                }

                playerEffects.IsEffectActive(this);
                // Spends exactly the threshold, so any surplus above it stays on the stack.
                playerEffects.IsEffectActiveAndDecreaseEffect(this, amountToTriggerAstrium);
                playerEffects.IsEffectActiveWithActivation(playerEffectsList.CatalystEffect);
                
                PlaySecondEffectActivationSFX();
                SpawnSecondVFX(GetVFXOwnerPosition(effectOwner), 3f);
                
            }
            else
            {
                PlayEffectActivationSFX();
                SpawnVFX(GetVFXOwnerPosition(effectOwner), 3f);
            }
        }

        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            EffectIncreased(effectAmount, effectOwner, null);
            // Returns the amount it was given, whether or not Astrium triggered.
            return effectAmount;
        }
        #endregion
    }
}
