/*
 * Keeps the inherited start-of-battle activation and overrides only the description. The first
 * line is the start-of-battle gain of the configured effect. The second line is a first-turn chant
 * line about decreasing that same effect by ActionValue.
 */
using Astrea.BattleActions;
using GalreNia;
using UnityEngine;
using UnityEngine.Localization;

namespace Astrea
{
    [CreateAssetMenu(fileName = "OnStartOfBattleLoseAtFirstTurnOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/OnStartOfBattleLoseAtFirstTurn Omen Data")]
    public class OnStartOfBattleLoseAtFirstTurnOmenData : OnStartOfBattleOmenData
    {
        /// <summary>
        /// Used only to build text. Activation goes through the inherited BattleAction.
        /// </summary>
        [SerializeField]
        private DefaultEffectAction defaultEffectAction;
        
        private const string startFirstTurnChantID = "EndOfPlayerFirstTurnChant";
        
        public override string OmenConvertedDescription()
        {
            var startOfBattleDescription = GetStartOfBattleLocalizedDescription();
            var battleActionDescription = defaultEffectAction.GetActionDescription(ActionValue).LowercaseFirst();

            var localizationManager = ReferenceSingleton<LocalizationManager>.Instance;
            // Built from the chant string, a localized space, then the decrease-effect text with a
            // lowercased first letter.
            var firstTurnChantBattleAction = $"{localizationManager.GetLocalizedString(startFirstTurnChantID)}{localizationManager.GetLocalizedSpace()}{localizationManager.GetLocalizedDecreaseEffect(defaultEffectAction.Effect, ActionValue, false).LowercaseFirst()}";

            return startOfBattleDescription + localizationManager.GetLocalizedSpace() + 
                   $"{battleActionDescription}\n{firstTurnChantBattleAction}";
        }
    }
}
