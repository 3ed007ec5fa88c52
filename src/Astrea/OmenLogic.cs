/*
 * Base asset for where an omen's effect goes. It looks up a description by omenLogicDescriptionID,
 * and its ActivateOmen does nothing, so a plain OmenLogic asset leaves the battle unchanged.
 */
using UnityEngine;
using Localization = UnityEngine.Localization;

namespace Astrea
{
    [CreateAssetMenu(fileName = "OmenLogic",
    menuName = "Data/Battle/Omens System/Omen Logic/Omen Logic")]
    public class OmenLogic : ScriptableObject
    {
        [Header("Omen Logic Description ID")]
        [SerializeField]
        protected string omenLogicDescriptionID;

        /// <summary>
        /// Returns the localized description string. It may hold {} placeholders
        /// that the subclasses format with their own values.
        /// </summary>
        public virtual string GetLocalizedOmenLogicDescription(BattleActions.BattleAction battleAction, int actionValue)
        {
            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(omenLogicDescriptionID);
        }

        /// <summary>
        /// Subclasses pick the target themselves, and each reads only the optional arguments it
        /// needs, such as target or source.
        /// </summary>
        public virtual void ActivateOmen(BattleActions.BattleAction battleAction, int actionValue, GameObject target = null, GameObject source = null, CorruptionPurifyModifierEnum corruptionPurifyModifierEnum = CorruptionPurifyModifierEnum.NONE, bool playSFX = false)
        {
        }
    }
}
