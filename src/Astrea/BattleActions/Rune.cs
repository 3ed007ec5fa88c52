/*
 * A serializable action face for one player rune, holding its position index in the rune array and
 * an optional battle action it replaced.
 */
using Astrea.UISelectionActions;
using System;
using UnityEngine;

namespace Astrea.BattleActions
{
    [Serializable]
    public class Rune : ActionFace
    {
        public BattleAction ReplacedBattleAction;
        public int index;

        public Rune(string FaceName, int ActionValue, BattleAction BattleAction, int index, BattleAction ReplacedBattleAction = null)
        {
            this.FaceName = FaceName;
            this.ActionValue = ActionValue;
            this.index = index;
            this.ReplacedBattleAction = ReplacedBattleAction;
            // A null battle action leaves the inherited BattleAction as it was instead of clearing
            // it.
            if (BattleAction != null)
            {
                this.BattleAction = BattleAction;
            }
        }
    }
}
