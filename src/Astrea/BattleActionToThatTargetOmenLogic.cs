/*
 * Applies an omen's effect to the target the caller supplies and builds the matching description.
 * Both are steered by directPurifyCorruptEnum: direct purify, direct corrupt, or casting the
 * battle action.
 */
using UnityEngine;
using Localization = UnityEngine.Localization;
namespace Astrea
{
    [CreateAssetMenu(fileName = "BattleActionToThatTargetOmenLogic",
    menuName = "Data/Battle/Omens System/Omen Logic/BattleActionToThatTarget Omen Logic")]
    public class BattleActionToThatTargetOmenLogic : OmenLogic
    {
        [SerializeField]
        private DirectPurifyCorruptEnum directPurifyCorruptEnum;

        /// <summary>
        /// The base description template is filled differently per mode. Direct purify or corrupt
        /// first formats the localized receive text with actionValue, then inserts that text as the
        /// template's first argument. Any other mode fills the template with actionValue and the
        /// action's description name, then lowercases the first letter. Example: actionValue 2 in
        /// purify mode puts the receive text carrying 2 into the template's first slot.
        /// </summary>
        public override string GetLocalizedOmenLogicDescription(BattleActions.BattleAction battleAction, int actionValue)
        {
            string description = "";

            if (directPurifyCorruptEnum == DirectPurifyCorruptEnum.DirectPurify)
            {
                string localizedPurifyReceive = Localization.SmartFormat.Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedPurifyReceive(), actionValue);
                description = Localization.SmartFormat.Smart.Format(base.GetLocalizedOmenLogicDescription(battleAction, actionValue), localizedPurifyReceive);
            }
            else if (directPurifyCorruptEnum == DirectPurifyCorruptEnum.DirectCorrupt)
            {
                string localizedCorruptReceive = Localization.SmartFormat.Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedCorruptReceive(), actionValue);
                description = Localization.SmartFormat.Smart.Format(base.GetLocalizedOmenLogicDescription(battleAction, actionValue), localizedCorruptReceive);
            }
            else
            {
                var actionName = battleAction.GetActionNameForDescription();
                description = Localization.SmartFormat.Smart.Format(base.GetLocalizedOmenLogicDescription(battleAction, actionValue), actionValue, actionName).LowercaseFirst();
            }

            return description;
        }
        /// <summary>
        /// Every branch dereferences target, so a caller must pass one; the default null would
        /// throw.
        /// </summary>
        public override void ActivateOmen(BattleActions.BattleAction battleAction, int actionValue, GameObject target = null, GameObject source = null, CorruptionPurifyModifierEnum corruptionPurifyModifierEnum = CorruptionPurifyModifierEnum.NONE, bool playSFX = false)
        {
            if (directPurifyCorruptEnum == DirectPurifyCorruptEnum.DirectPurify)
            {
                target.GetComponent<CorruptionStats>().Purify(actionValue, source, CorruptionPurifyModifierEnum.NONE, false);
                return;
            }

            if (directPurifyCorruptEnum == DirectPurifyCorruptEnum.DirectCorrupt)
            {
                // Unlike the player and random-unit variants, direct corrupt here always uses
                // modifier NONE and discards the caller's modifier.
                target.GetComponent<CorruptionStats>().Corrupt(actionValue, source, CorruptionPurifyModifierEnum.NONE, false);
                return;
            }
            battleAction.CastTargetAmount(target, actionValue, source);
        }
    }
}
