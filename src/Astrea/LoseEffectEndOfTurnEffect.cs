/*
 * Describes a decrease of the configured effect at the end of either the player's turn or the
 * enemies' turn, chosen by atTheEndOfPlayerTurn. The actual decreasing is done by the subclasses.
 */
using UnityEngine;
using UnityEngine.Localization;

namespace Astrea
{
    [CreateAssetMenu(fileName = "InspiredEffect", menuName = "Data/Battle/Effects/Moonie/Inspired Effect")]
    public class LoseEffectEndOfTurnEffect : Effect
    {
        [SerializeField] protected Effect effect;
        [SerializeField] private bool atTheEndOfPlayerTurn;

        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            string atTheEndOfWhichTurn = atTheEndOfPlayerTurn ? localizationManager.GetLocalizedAtTheEndOfYourTurn(true) : localizationManager.GetLocalizedAtTheEndOfEnemiesTurn(true);

            // Both NO_VALUE and UNLOCKABLES_VALUE show the amount as X. The decrease text is
            // lowercased because it follows the turn phrase.
            if (amount == EffectsValues.NO_VALUE || amount == EffectsValues.UNLOCKABLES_VALUE)
            {
                string effectDescriptionWithX = localizationManager.GetLocalizedDecreaseEffect(effect, GetNumberToReplaceWithX()).LowercaseFirst();
                
                return atTheEndOfWhichTurn + FormattedDescriptionReplacedWithX(effectDescriptionWithX);
            }
            
            return atTheEndOfWhichTurn + localizationManager.GetLocalizedDecreaseEffect(effect, amount).LowercaseFirst();
        }
    }
}
