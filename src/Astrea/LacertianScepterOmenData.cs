/*
 * Lacertian Scepter is an end-of-turn omen that fires only when at least one companion is active.
 * It plays feedback at once and activates its battle action after a 0.3 second delay through the
 * coroutine handler. It raises OnModifyMaxHearts with 2 when initialized and with 3 when removed.
 * The description is the raw text, a newline, then the end-of-turn phrase joined to the lowercased
 * battle-action text.
 */
using UnityEngine;
using UnityEngine.Events;
using Astrea.BattleActions;
using GalreNia.Events;

namespace Astrea
{
    [CreateAssetMenu(fileName = "LacertianScepterOmenData", menuName = "Data/Battle/Omens System/Omen Data/Hevelius/LacertianScepterOmenData")]
    public class LacertianScepterOmenData : EndOfTurnOmenData
    {
        [Header("Lacertian Scepter Omen Data")]
        [SerializeField]
        protected CurrentCompanions currentCompanions;
        [SerializeField]
        private IntEvent OnModifyMaxHearts;
        public override void Initialize(OmenInstance omenInstance)
        {
            omenAction = () =>
            {
                omenInstance.ActivateOmenFeedback();
                // ActivateOmen runs 0.3 seconds after the feedback starts, not in the same frame.
                InvokeAlternatives.Invoke(ReferenceSingleton<GalreNia.CoroutineHandler>.Instance, 
                    0.3f, new UnityAction(()=> ActivateOmen()));
            };
            OnModifyMaxHearts.Raise(2);
            // omenAction is set before base.Initialize registers the check that queues it.
            base.Initialize(omenInstance);
        }

        public override void OmenRemoved()
        {
            base.OmenRemoved();
            OnModifyMaxHearts.Raise(3);
        }

        protected override System.Action GetOmenCheckActivationAction()
        {
            return () =>
            {
                // With no active companions, nothing is queued for this turn.
                if (currentCompanions.ActiveCompanions.Count == 0)
                {
                    return;
                }
                startBattleStartEndTurnOmensHandler.EndOfTurnOmenActions.Add(omenAction);
            };
        }

        public override string OmenConvertedDescription()
        {
            string ret = GetOmenRawLocalizedDescription();
            ret = ret + "\n" + GetEndOfPlayerTurnLocalizedDescription() + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace() +
                GetOmenConvertedDescriptionBattleAction().LowercaseFirst();

            return ret;
        }
    }
}
