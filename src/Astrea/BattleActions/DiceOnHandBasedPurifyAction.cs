/*
 * Base for purify actions whose bonus depends on the dice in hand; GetPurifyAmount returns 0 here,
 * so subclasses override it to count faces.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea.BattleActions
{
    public class DiceOnHandBasedPurifyAction : ChooseDiceAction
    {
        [Header("Dice On Hand Based Purify")]
        [SerializeField] protected PurifyAction purifyAction;
        [SerializeField] protected OmenLogic targetToPurifyLogic;

        public PurifyAction PurifyAction => purifyAction;
        /// <summary>
        /// Fetched from PlayerDiceManager on every access, so it reflects the hand at that moment.
        /// </summary>
        protected List<DiceInstance> playerDiceHand => PlayerDiceManager.Instance.GetAllDicesFromHand();

        public virtual int GetPurifyAmount(int amount)
        {
            return 0;
        }
    }
}
