/*
 * Builds its description from its own _D string formatted with TriggerAmount, then appends the
 * base-class description. customActivateOmen is only exposed for other code to read.
 */
using UnityEngine;
using Astrea.BattleActions;

namespace Astrea
{
    [CreateAssetMenu(fileName = "OnEnhanceOmenData", menuName = "Data/Battle/Omens System/Omen Data/Moonie/OnEnhanceOmenData")]
    public class OnEnhanceOmenData : OmenData
    {
        [SerializeField] bool customActivateOmen;
        public bool CustomActivateOmen => customActivateOmen;

        public override string OmenConvertedDescription()
        {
            string trigger = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString( OmenID + "_D" );
            string extra = base.OmenConvertedDescription();
            // Uses string.Format's numbered placeholders for the trigger line, while the appended
            // base text has already been formatted.
            return string.Format( trigger, TriggerAmount ) + extra;
        }
    }
}
