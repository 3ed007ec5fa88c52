using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Every score line kind, so saved lines can be resolved back to their asset by name.
    /// </summary>
    [CreateAssetMenu(fileName = "ScoreXPItemDataList", menuName = "Data/Progression/ScoreXPItemDataList")]
    public class ScoreXPItemDataList : ScriptableObject
    {
        [SerializeField] private List<ScoreXPItemData> scoreXPItemDatas = new List<ScoreXPItemData>();

        public ScoreXPItemData GetScoreXPItemData(string scoreXPItemDataName)
        {
            for (int i = 0; i < scoreXPItemDatas.Count; i++)
            {
                if (scoreXPItemDatas[i].name == scoreXPItemDataName)
                {
                    return scoreXPItemDatas[i];
                }
            }

            Debug.LogWarning("Score XP Item Data: " + scoreXPItemDataName + " not found.");
            return null;
        }
    }
}
