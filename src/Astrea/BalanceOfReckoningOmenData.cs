/*
 * Balance of Reckoning is an end-of-turn omen whose action depends on the parity of the SoulHeat
 * counter. An even value triggers the relief action with reliefAmount, and an odd value triggers
 * the affliction action with afflictionAmount. Initialize only builds omenAction, then lets the
 * base class register its end-of-turn check, which queues that action.
 */
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat.PersistentVariables;
using Astrea.BattleActions;

namespace Astrea
{
    [CreateAssetMenu(fileName = "BalanceOfReckoningOmenData", menuName = "Data/Battle/Omens System/Omen Data/Sothis/BalanceOfReckoningOmenData")]
    public class BalanceOfReckoningOmenData : EndOfTurnOmenData
    {
        [Header("Balance Of Reckoning Omen Data")]
        [SerializeField]
        private SoulHeat soulHeat;
        [SerializeField]
        private OmenLogic omenLogic;
        [Header("Even Action")]
        [SerializeField]
        private ReliefDefaultEffectAction reliefAction;
        [SerializeField]
        private int reliefAmount;
        [Header("Odd Action")]
        [SerializeField]
        private AfflictionDefaultEffectAction afflictionAction;
        [SerializeField]
        private int afflictionAmount;
        public override void Initialize(OmenInstance omenInstance)
        {
            omenAction = () =>
            {
                Debug.Log("BALANCE OF RECKONING**************************");
                omenInstance.ActivateOmenFeedback();
                // Parity is read when the action runs: 4 gives relief and 5 gives affliction. A
                // negative odd value makes % return -1, which also falls to affliction.
                if (soulHeat.SoulHeatCounter % 2 == 0)
                {
                    omenLogic.ActivateOmen(reliefAction, reliefAmount);
                }
                else
                {
                    omenLogic.ActivateOmen(afflictionAction, afflictionAmount);
                }
            };
            // base.Initialize registers the check closure that later queues this omenAction.
            base.Initialize(omenInstance);
        }

        public override string OmenConvertedDescription()
        {
            var reliefActionDescription = reliefAction.GetActionDescription(reliefAmount);
            var afflictionActionDescription = afflictionAction.GetActionDescription(afflictionAmount);
            // The end-of-turn phrase comes first, then a newline, then the even/odd template
            // filled with the relief text first and the affliction text second.
            return GetEndOfPlayerTurnLocalizedDescription() + "\n" + 
                ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedEvenOddSoulHeat().Smart(reliefActionDescription, afflictionActionDescription);
        }
    }
}
