using System;
using System.Collections.Generic;

namespace Astrea
{
    /// <summary>
    /// A score line of the current run: its kind and how many times it happened.
    /// </summary>
    [Serializable]
    public class ScoreXPItemDataRuntime
    {
        public ScoreXPItemData scoreXPItemData;
        public int scoreXPItemAmount;

        public ScoreXPItemDataRuntime(ScoreXPItemData scoreXPItemData, int scoreXPItemAmount)
        {
            this.scoreXPItemData = scoreXPItemData;
            this.scoreXPItemAmount = scoreXPItemAmount;
        }

        public int GetScoreXP()
        {
            return scoreXPItemData ? scoreXPItemData.GetScoreXP(scoreXPItemAmount) : 0;
        }
    }

    /// <summary>
    /// The saved form of a score line: the asset's name instead of the asset.
    /// </summary>
    [Serializable]
    public class ScoreXPItemDataRuntimeSave
    {
        public string scoreXPItemDataName;
        public int scoreXPItemAmount;

        public ScoreXPItemDataRuntimeSave()
        {
        }

        public ScoreXPItemDataRuntimeSave(string scoreXPItemDataName, int scoreXPItemAmount)
        {
            this.scoreXPItemDataName = scoreXPItemDataName;
            this.scoreXPItemAmount = scoreXPItemAmount;
        }
    }

    [Serializable]
    public class ScoreXPItemDataRuntimeSaveList
    {
        public List<ScoreXPItemDataRuntimeSave> ScoreXPItemDataRuntimeSave = new List<ScoreXPItemDataRuntimeSave>();
    }
}
