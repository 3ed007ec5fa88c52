using System;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea.GameElements
{
    /// <summary>
    /// The dice action logic assets by kind, so modded battle actions can name their logic.
    /// </summary>
    [CreateAssetMenu(fileName = "DiceActionLogicsList", menuName = "Data/Battle/Logics/Dice Action/Dice Action Logics List")]
    public class DiceActionLogicsList : ScriptableObject
    {
        public enum DiceActionLogicEnum
        {
            ChooseTarget,
            ChooseSelfTarget,
            NoTargetSelection,
            NoTarget,
            RandomTarget,
            MultipleTargets,
            ChooseDice
        }

        [Serializable]
        public class DiceActionLogicItem
        {
            public DiceActionLogicEnum DiceActionLogicEnum;
            public DiceActionLogic DiceActionLogic;
        }

        [SerializeField] private List<DiceActionLogicItem> diceActionLogics = new List<DiceActionLogicItem>();

        /// <summary>
        /// Null, with a warning, when the kind has no logic in the list.
        /// </summary>
        public DiceActionLogic GetDiceActionLogic(DiceActionLogicEnum diceActionLogicEnum)
        {
            for (int i = 0; i < diceActionLogics.Count; i++)
            {
                if (diceActionLogics[i].DiceActionLogicEnum == diceActionLogicEnum)
                {
                    return diceActionLogics[i].DiceActionLogic;
                }
            }

            Debug.LogWarning("No DiceActionLogic for " + diceActionLogicEnum);
            return null;
        }
    }
}
