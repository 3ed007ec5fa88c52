/*
 * Holds a fallen star omen that disables runes in each battle and turns into the rising star omen
 * after enough battles. Initialize adds a start-of-battle action and an end-of-battle action to
 * the shared handler lists. OmenRemoved takes both out and clears the player's fallen-star flag.
 * The end-of-battle action counts battles when the counter is enabled, and on reaching
 * TriggerAmount it swaps this omen for risingStarOmenData in place, in both the runtime list and
 * the OmenInstance. The delegates are kept in fields so the removals target the same instances
 * that were added.
 */
namespace Astrea
{
    using Astrea.BattleActions;
    using GalreNia;
    using UnityEngine.Localization.SmartFormat;
    using UnityEngine;

    [CreateAssetMenu(fileName = "FallenStarOmenData", menuName = "Data/Battle/Omens System/Omen Data/Event/FallenStarOmenData")]
    public class FallenStarOmenData : OmenData
    {
        [Header("CodexOfBurdensOmenData Omen")]
        [SerializeField]
        private PlayerCurrentRunes playerCurrentRunes;

        [SerializeField]
        private StartBattleStartEndTurnOmensHandler startBattleStartEndTurnOmensHandler;

        [SerializeField]
        private OmenData risingStarOmenData;

        [SerializeField]
        private PlayerCurrentOmens playerCurrentOmens;

        [SerializeField]
        private OmensListsList omensListsList;

        private System.Action startBattleOmenAction;

        private System.Action endOfBattleOmenAction;

        public override void Initialize(OmenInstance omenInstance)
        {
            this.startBattleOmenAction = () =>
            {
                // Every battle start plays feedback, marks the player as holding the fallen star
                // and disables all runes.
                omenInstance.EnqueueOmenFeedbackAndPlay();
                this.playerCurrentRunes.SetPlayerHaveFallenStar(true);
                this.playerCurrentRunes.DisableAllRunes();
            };

            this.endOfBattleOmenAction = () =>
            {
                var hasReachedMaximumUsages = false;
                // With the counter on, the swap happens when the count equals TriggerAmount:
                // TriggerAmount 3 transforms the omen at the end of the third battle. With the
                // counter off, the first battle end transforms it.
                if (this.EnableOmenCounter == true)
                {
                    this.counter += 1;
                    omenInstance.UpdateOmenCounter();

                    if (this.counter == this.TriggerAmount)
                    {
                        hasReachedMaximumUsages = true;
                    }
                }
                else
                {
                    hasReachedMaximumUsages = true;
                }

                if (hasReachedMaximumUsages == true)
                {
                    // OmenRemoved also resets the fallen-star flag, so the player no longer
                    // carries it after the swap.
                    this.OmenRemoved();

                    var runtimeData = new RuntimeOmenData(this.risingStarOmenData);
                    var index = this.playerCurrentOmens.GetRuntimeOmenIndex(this);
                    // Removing and reinserting at the same index keeps the new omen in this one's
                    // place in the list.
                    this.playerCurrentOmens.RuntimeOmens.RemoveAt(index);
                    this.playerCurrentOmens.RuntimeOmens.Insert(index, runtimeData);

                    // The same OmenInstance is reused. It is pointed at the new data first, and
                    // then the new data registers its own effects on it.
                    omenInstance.Initialize(this.risingStarOmenData);
                    this.risingStarOmenData.Initialize(omenInstance);

                    omenInstance.EnqueueOmenFeedbackAndPlay();

                    this.omensListsList.BlessingDiscovered(this.risingStarOmenData);
                }
            };

            this.startBattleStartEndTurnOmensHandler.StartOfBattleOmenActions.Add(this.startBattleOmenAction);
            this.startBattleStartEndTurnOmensHandler.EndOfBattleOmenActions.Add(this.endOfBattleOmenAction);
        }

        public override void OmenRemoved()
        {
            this.startBattleStartEndTurnOmensHandler.StartOfBattleOmenActions.Remove(this.startBattleOmenAction);
            this.startBattleStartEndTurnOmensHandler.EndOfBattleOmenActions.Remove(this.endOfBattleOmenAction);
            this.playerCurrentRunes.SetPlayerHaveFallenStar(false);
        }

        public override string OmenConvertedDescription()
        {
            // In the localized text, {0} is TriggerAmount and {1} is ActionValue.
            return Smart.Format(this.GetOmenRawLocalizedDescription(), this.TriggerAmount, this.ActionValue);
        }
    }
}
