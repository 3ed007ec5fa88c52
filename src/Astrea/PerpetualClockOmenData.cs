/*
 * Perpetual Clock extends the per-dice end-of-turn omen. Because of the type test in the base
 * check, the action goes to the handler's Perpetual Clock receive slot. This class also fills the
 * handler's PerpetualClockOmenAction slot with its own delegate. Removal clears that slot after
 * the base unregisters the check.
 */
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
            // The base call registers the per-dice check before the Perpetual Clock slot is
            // filled.
            base.Initialize(omenInstance);
            perpetualClockOmenAction = () =>
            {
            };
            startBattleStartEndTurnOmensHandler.PerpetualClockOmenAction = perpetualClockOmenAction;
        }

        public override void OmenRemoved()
        {
            // Calls base so the end-of-turn check delegate is unregistered from the
            // handler.
            base.OmenRemoved();
            startBattleStartEndTurnOmensHandler.PerpetualClockOmenAction = null;
        }

        public override string OmenConvertedDescription()
        {
            // The raw description comes first, then the base remaining-dice text on the next line.
            return GetOmenRawLocalizedDescription() + "\n" + base.OmenConvertedDescription();
        }
    }
}
