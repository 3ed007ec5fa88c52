/*
 * Feeds corruption amounts that reach MiscOmensHandler's DivinePrism slot into this omen's
 * OmenLogic, but only during the player's turn.
 */
namespace Astrea
{
    using System;
    using UnityEngine;

    [CreateAssetMenu(fileName = "DivinePrismOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/DivinePrismOmenData")]
    public class DivinePrismOmenData : OmenData
    {
        [Header("Divine Prism Omen")]
        [SerializeField]
        private MiscOmensHandler miscOmensHandler;

        [NonSerialized]
        private Action<int> omenAction;

        public override void Initialize(OmenInstance omenInstance)
        {
            this.omenAction = (corruptionAmount) =>
            {
                // On any other turn the amount is ignored and no feedback plays.
                if (ReferenceSingleton<TurnManager>.Instance.CurrentTurn == ReferenceSingleton<TurnManager>.Instance.PlayerTurn)
                {
                    omenInstance.EnqueueOmenFeedbackAndPlay();
                    // Only the amount is forwarded; the action and both object arguments are null.
                    this.OmenLogic.ActivateOmen(null, corruptionAmount, null, null);
                }
            };

            this.miscOmensHandler.DivinePrismAction = this.omenAction;
        }

        public override void OmenRemoved()
        {
            this.miscOmensHandler.DivinePrismAction = null;
        }
    }
}
