/*
 * Installs an action on the Austra handler that takes a purify amount and runs OmenLogic with a
 * hit derived from it. The hit is the amount divided by amountToDivide and rounded down, with
 * ActionValue as its minimum, then passed through the player's critical check. The description
 * formats that rule with different argument lists for Simplified Chinese and for other languages.
 */
using GalreNia.Variables;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu( fileName = "TempestPollenOmenData", menuName = "Data/Battle/Omens System/Omen Data/Austra/TempestPollenOmenData" )]
    public class TempestPollenOmenData : OmenData
    {
        [Header("Sent Pur Omen Data")]
        [SerializeField] AustraOmensHandler austraOmensHandler;
        [SerializeField] int amountToDivide = 2;

        public override void Initialize( OmenInstance omenInstance )
        {
            System.Action<int> tempestPollenOmenAction = ( int purifyAmount ) => {
                // For example, with amountToDivide 2 and ActionValue 1, a purify of 7 gives
                // floor(3.5) = 3, while a purify of 1 gives 0 and is raised to 1.
                int clampedPurifyAmount = Mathf.Max( Mathf.FloorToInt( purifyAmount / (float)amountToDivide ), ActionValue );
                int hitAmount = ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<PlayerEffects>().IsPlayerCriticalCheckCritical( clampedPurifyAmount );
                // No BattleAction is passed, so OmenLogic gets only the amount returned by the
                // critical check.
                OmenLogic.ActivateOmen( null, hitAmount );
            };
            austraOmensHandler.TempestPollenOmenAction = tempestPollenOmenAction;
        }

        public override void OmenRemoved()
        {
            austraOmensHandler.TempestPollenOmenAction = null;
        }

        public override string OmenConvertedDescription()
        {
            // The Simplified Chinese string takes no battle action text, so its placeholders start
            // at amountToDivide.
            if( LanguagesIndexes.IsCurrentLanguageSimplifiedChinese() ) {
                return Smart.Format( GetOmenRawLocalizedDescription(), amountToDivide, localizationManager.GetLocalizedRoundedDown(), ActionValue )
                    + "\n" + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedThisPurifyCanTriggerCritical();
            }

            return Smart.Format( GetOmenRawLocalizedDescription(), LanguagesIndexes.RemoveLastIfDotOrComma( BattleAction.GetActionDescription( 1 ) ), amountToDivide, localizationManager.GetLocalizedRoundedDown(), ActionValue )
                + "\n" + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedThisPurifyCanTriggerCritical();
        }
    }
}
