/*
 * Cellarius effect tied to a purify empower effect and a flat bonus to purification values. Three
 * frames after it is applied, it checks the owner's purify empower effect. If that call reports
 * the empower effect inactive, it toggles a PURIFY action value modifier of
 * increaseVirtuesPurificationAmount on the owner's runes panel. Removal, including at battle end,
 * strips the runes modifier for the empower effect's interaction type.
 */
using GalreNia;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ReefSongEffect", menuName = "Data/Battle/Effects/Cellarius/ReefSong Effect")]
    public class ReefSongEffect : Effect
    {
        [Header("Purify Empower")]
        [SerializeField]
        private EmpowerEffect purifyEmpowerEffect;
        [SerializeField]
        private int increaseVirtuesPurificationAmount;

        public int IncreaseVirtuesPurificationAmount => increaseVirtuesPurificationAmount; 

        protected override string GetEffectDescriptionWithAmountReplacedWithX(string localizedDescription, int amount, GameObject effectOwner)
        {
            // The bonus fills the first slot and the placeholder the second, the same order the
            // amount form uses.
            return GetEffectDescriptionWithAmountReplacedWithX(localizedDescription, increaseVirtuesPurificationAmount, GetNumberToReplaceWithX());
        }

        protected override string GetEffectDescriptionWithAmount(int amount, GameObject effectOwner)
        {
            return Smart.Format(GetLocalizedDescription(), increaseVirtuesPurificationAmount, amount);
        }

        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            // The check runs three frames after Initialize rather than at once; the owner's
            // PlayerEffects is only looked up when the callback fires.
            InvokeAlternatives.InvokeAfterMultipleFrames(CoroutineHandler.Instance, 3, new UnityEngine.Events.UnityAction(() =>
            {
                PlayerEffects playerEffects = effectOwner.GetComponent<PlayerEffects>();
                if (!playerEffects.IsEffectActiveWithActivation(purifyEmpowerEffect, activateFeedback: true, updateAmount: true))
                {
                    ToggleActionValueModifierOnRunes(new ActionValueModifier(increaseVirtuesPurificationAmount, BattleActionInteractionEnum.PURIFY), playerEffects.RunesPanelReference.value.GetComponent<BattleActions.RunesPanel>());
                }
                return;
            }));
        }

        public override void RemoveEffect(int effectAmount, GameObject effectOwner)
        {
            base.RemoveEffect(effectAmount, effectOwner);
            // Modifiers are removed by the empower effect's interaction type, the same type the
            // toggle method requires.
            effectOwner.GetComponent<PlayerEffects>().RemoveActionValueModifierFromRunes(purifyEmpowerEffect.BattleActionInteractionEnum);
        }

        public override void OnRemoveEffectEndOfBattle(int effectAmount, GameObject effectOwner)
        {
            RemoveEffect(effectAmount, effectOwner);
        }

        public void ToggleActionValueModifierOnRunes(ActionValueModifier actionValueModifier, BattleActions.RunesPanel runesPanel)
        {
            // A modifier whose interaction type differs from the empower effect's is ignored, so
            // the PURIFY modifier built in Initialize only reaches the panel when the empower
            // effect also uses PURIFY.
            if (actionValueModifier.BattleActionInteractionEnum == purifyEmpowerEffect.BattleActionInteractionEnum)
            {
                runesPanel.ToggleActionValueModifierCellarius(actionValueModifier);
            }
        }
    }
}
