using System;
using UnityEngine;
using Astrea.BattleActions;

namespace Astrea
{
    [CreateAssetMenu(fileName = "PerpetualClockOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/PerpetualClockOmenData")]
    public class PerpetualClockOmenData : EndOfTurnGainSomethingPerDiceOmen
    {
        private Action perpetualClockOmenAction;
        public override void Initialize(OmenInstance omenInstance)
        {
            base.Initialize(omenInstance);
            // An empty action is stored here; the handler slot is set from it but it does nothing.
            perpetualClockOmenAction = () =>
            {
            };
            startBattleStartEndTurnOmensHandler.PerpetualClockOmenAction = perpetualClockOmenAction;
        }

        public override void OmenRemoved()
        {
            // Does not call base, so the end-of-turn check delegate remains registered with the
            // handler.
            startBattleStartEndTurnOmensHandler.PerpetualClockOmenAction = null;
        }

        public override string OmenConvertedDescription()
        {
            return GetOmenRawLocalizedDescription() + "\n" + base.OmenConvertedDescription();
        }
    }
}
