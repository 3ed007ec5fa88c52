/*
 * Runs a battle action each time a matching die is played. ActivateEffectWithSpecificDice filters
 * by die name or by tier, and ActivateEffect then optionally applies a critical check, hands the
 * action to the omen logic and plays feedback. With corruptedMoonlight set, Initialize also
 * applies a wound hex to the owner and the description gains a matching line. The description
 * takes one of three forms: corrupted-moonlight, owner-receives, or the plain action text with an
 * optional critical note.
 */
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "OnDiceCastedAuraEffect", menuName = "Data/Battle/Effects/Moonie/OnDiceCastedAura Effect")]
    public class OnDiceCastedAuraEffect : Effect
    {
        [Header("Action Specifics")]        
        [SerializeField] private BattleActions.BattleAction battleAction;
        /// <summary>
        /// Used only when enableSpecificDice is off; when it is on, dice match by specificDiceName
        /// and the tag supplies the description text.
        /// </summary>
        [SerializeField, HideIf(nameof(enableSpecificDice))] private DiceTier diceTier;
        [SerializeField] private OmenLogic omenLogic;
        [SerializeField] private bool corruptedMoonlight;
        [SerializeField] private bool targetOwnerReceive;
        [SerializeField, ShowIf(nameof(corruptedMoonlight))] private int woundHexAmount;
        [SerializeField, ShowIf(nameof(corruptedMoonlight))] private BattleActions.HexAction woundHexAction;

        [SerializeField] private bool enableSpecificDice;
        [SerializeField, ShowIf(nameof(enableSpecificDice))] private string specificDiceName;
        [SerializeField, ShowIf(nameof(enableSpecificDice))] private Tag specificDiceTag; 
        [SerializeField] private bool canTriggerCritical; 
        
        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            string appliedCondition = enableSpecificDice ? specificDiceTag.GetTagName() : diceTier.GetLocalizedDiceTierWithDie();
            
            string descriptionString = Smart.Format(localizationManager.GetLocalizedWheneverYouPlayA(), appliedCondition) + localizationManager.GetLocalizedSpace();
            
            if (corruptedMoonlight)
            {
                //Hex with amount
                string atTheStartOfBattle = localizationManager.GetLocalizedAtTheStartOfTheBattle(true);
                string woundHexHolderAmount = woundHexAction.GetActionDescription(woundHexAmount).LowercaseFirst();

                if (amount == EffectsValues.NO_VALUE)
                {
                    amount = -1; //We need to cause Channel to be with X amount
                }
                
                // The corrupted-moonlight and owner-receives branches return without
                // AppendedDescription, so the critical note appears only in the plain form.
                return atTheStartOfBattle + woundHexHolderAmount + "\n" + descriptionString + battleAction.GetActionDescription(amount);
            }

            // Checked after corruptedMoonlight, so when both flags are set the moonlight form is
            // used.
            if (targetOwnerReceive)
            {
                string amountString = amount.ToString();
                // NO_VALUE is shown as the localized X instead of its number.
                if (amount == EffectsValues.NO_VALUE)
                {
                    amountString = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedX();
                }
                
                return descriptionString + localizationManager.GetLocalizedEffectOwnerReceiveFormatted(true, amountString);
            }

            return descriptionString + battleAction.GetActionDescription(amount) + AppendedDescription();
        }

        protected override string AppendedDescription()
        {
            if (!canTriggerCritical)
            {
                return "";
            }

            return "\n" + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedThisPurifyCanTriggerCritical();
        }

        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            if (corruptedMoonlight)
            {
                // Applies woundHexAmount, not effectAmount, to the owner.
                woundHexAction.CastAmount(woundHexAmount, effectOwner);
            }
        }

        public override int ActivateEffectWithSpecificDice(int effectAmount, GameObject effectOwner, Dice dice)
        {
            //Use whenever you cast a die of this tier

            if (enableSpecificDice)
            {
                // A die that doesn't match leaves everything as it is and returns the amount
                // unchanged.
                if (dice.DiceName != specificDiceName)
                {
                    return effectAmount;
                }
            } 
            else
            {
                if (diceTier != dice.DiceTier)
                {
                    return effectAmount;
                }
            }
            
            // The return value of ActivateEffect is ignored, and both paths return effectAmount,
            // so playing dice leaves the stored amount as it was.
            ActivateEffect(effectAmount, effectOwner);
            return effectAmount;
        }

        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            PlayEffectActivationSFX();

            int channelAmount = effectAmount;
            if (canTriggerCritical)
            {
                effectOwner.GetComponent<PlayerSpriteControl>().PlayAnimationForced(AnimationType.Attack, AnimationChangeType.ReturnToIdleAnimation);
                // With critical enabled, the amount passed on comes from the player's critical
                // check instead of the raw amount. This path needs PlayerSpriteControl and
                // PlayerEffects on the owner.
                channelAmount = effectOwner.GetComponent<PlayerEffects>().IsPlayerCriticalCheckCritical(effectAmount);
            }
            
            // The omen logic carries out the battle action with the amount that may have come from
            // the critical check.
            omenLogic.ActivateOmen(battleAction, channelAmount, effectOwner);
            effectOwner.GetComponent<UnitEffects>().IsEffectActive(this, true);

            SpawnSecondVFX(GetVFXOwnerPosition(effectOwner), 4);

            return effectAmount;
        }
    }
}
