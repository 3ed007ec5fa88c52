/*
 * Builds the standard start-of-battle delegate but places it in the handler's
 * SaviorPendantOmenAction slot instead of the start-of-battle list. It runs only when the handler
 * invokes that slot. Removal clears the slot.
 */
using UnityEngine;
using GalreNia;

namespace Astrea
{
    [CreateAssetMenu(fileName = "SaviorPendantOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/SaviorPendant Omen Data")]
    public class SaviorPendantOmenData : OnStartOfBattleOmenData
    {
        public override void Initialize(OmenInstance omenInstance)
        {
            // This is the same feedback-then-delayed-activation shape as the base
            // StartOfBattleOmenAction.
            omenAction = () =>
            {
                omenInstance.ActivateOmenFeedback();
                InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance, 0.6f, () =>
                {
                    ActivateOmen();
                });
            };
            
            // Not added to the start-of-battle list, so base removal is not needed.
            startBattleStartEndTurnOmensHandler.SaviorPendantOmenAction = omenAction;
        }

        public override void OmenRemoved()
        {
            startBattleStartEndTurnOmensHandler.SaviorPendantOmenAction = null;
        }
    }
}
