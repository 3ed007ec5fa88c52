/*
 * Serializable records for saving a dice inventory. The inventory record holds one entry per die,
 * each with a name, an amount and its list of forged faces. Each face record holds an index, a
 * name and up to two named battle actions with values.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    [System.Serializable]
    public class DiceInventorySave
    {
        public List<DiceSave> DiceSaves = new List<DiceSave>();

        public DiceInventorySave()
        {
        }
    }

    [System.Serializable]
    public class DiceSave
    {
        public string DiceName;
        public int DiceAmount;
        public List<DiceFaceSave> DiceFaceForged = new List<DiceFaceSave>();

        /// <summary>
        /// The given list is stored as is, replacing the default empty list, so passing null leaves
        /// DiceFaceForged null.
        /// </summary>
        public DiceSave(string DiceName, int DiceAmount, List<DiceFaceSave> DiceFaceForged)
        {
            this.DiceName = DiceName;
            this.DiceAmount = DiceAmount;
            this.DiceFaceForged = DiceFaceForged;
        }
    }

    [System.Serializable]
    public class DiceFaceSave
    {
        public int FaceIndex;
        public string FaceName;
        public string BattleActionName;
        public int ActionValue;
        public bool EnableSecondAction;
        public string SecondBattleActionName;
        public int SecondActionValue;
    }
}
