/*
 * Raises the player's dice draw count by the effect amount and triggers the area-enemy omen with
 * purifyAmount for each die discarded during the draw phase. Initialize adds the full starting
 * amount and records it. EffectIncreased then applies only the change since the last recorded
 * amount, so Initialize must run first. ActivatePlayerBoostPurification is called with a discard
 * count and can also remove the effect from its owner.
 */
using Astrea.BattleActions;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "PlayerBoostEffect", menuName = "Data/Battle/Effects/Player Boost Effect")]
    public class PlayerBoostEffect : Effect
    {
        [Header("Player Boost")]
        [SerializeField] private string playerBoostDescriptionID;
        [SerializeField] private PlayerDiceHolder playerDiceHolder;

        [Header("Purification")]
        [SerializeField] private PurifyAction purifyAction;
        [SerializeField] private int purifyAmount;
        [SerializeField] private BattleActionAreaEnemyOmenLogic battleActionAreaEnemyOmenLogic;

        /// <summary>
        /// NonSerialized keeps this runtime counter out of the saved asset data.
        /// </summary>
        [System.NonSerialized] private int oldEffectAmount;

        protected override string GetLocalizedDescription()
        {
            return localizationManager.GetLocalizedString(playerBoostDescriptionID) + GetDieDiscardedDuringDrawPhasePurificationDescription();
        }

        public string GetDieDiscardedDuringDrawPhasePurificationDescription()
        {
            var effect = purifyAction.GetActionDescription(purifyAmount).UppercaseFirst();

            effect = LanguagesIndexes.RemoveLastIfDotOrCommaAndIfNotJapaneseNorKoreanNorTraditionalChinese(effect);

            return "\n" + Smart.Format(localizationManager.GetLocalizedForEach(), effect, localizationManager.GetLocalizedString("DieDiscardedDuringDrawPhase"));
        }

        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            oldEffectAmount = effectAmount;
            playerDiceHolder.UpdateDrawDicesAmount(effectAmount);
        }

        public override void EffectIncreased(int effectAmount, GameObject effectOwner, GameObject source)
        {
            // Example: an effect started at 2 and raised to 5 gives a difference of 3, so the draw
            // count grows by 3, not 5. A lowered amount gives a negative difference.
            var difference = effectAmount - oldEffectAmount;
            playerDiceHolder.UpdateDrawDicesAmount(difference);
            oldEffectAmount = effectAmount;
        }

        public void ActivatePlayerBoostPurification(int diceDiscardedAmount, GameObject effectOwner, bool removeBoost)
        {
            // With purifyAmount 2 and 3 dice discarded, the omen receives 6; with 0 dice
            // discarded, it receives 0.
            battleActionAreaEnemyOmenLogic.ActivateOmen(null, purifyAmount * diceDiscardedAmount, null, null);

            // SPECIFIC: Player Boost effect needs to be removed from Player
            if (removeBoost)
            {
                effectOwner.GetComponent<UnitEffects>().RemoveEffect(this, true);
            }
        }
    }
}
