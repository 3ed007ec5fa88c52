using System;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// The score of the current run: one line per kind of feat with its count, plus the heart
    /// counters the achievements and statistics read. The run's XP is the sum of the lines.
    /// </summary>
    [CreateAssetMenu(fileName = "PlayerScoreXPData", menuName = "Data/Progression/PlayerScoreXPData")]
    public class PlayerScoreXPData : ScriptableObject
    {
        [Header("Score XP Items")]
        [SerializeField] private ScoreXPItemData nonAstreaBattleWonScoreXPItemData;
        [SerializeField] private ScoreXPItemData astreaFirstPhaseBattleWonScoreXPItemData;
        [SerializeField] private ScoreXPItemData astreaSecondPhaseBattleWonScoreXPItemData;

        [NonSerialized] public List<ScoreXPItemDataRuntime> ScoreXPItemDatasRuntime = new List<ScoreXPItemDataRuntime>();
        [NonSerialized] public int HeartsSacrificedCounter;
        [NonSerialized] public int HeartsLostOnBattleCounter;

        public int GetRunScoreXP()
        {
            int runScoreXP = 0;
            for (int i = 0; i < ScoreXPItemDatasRuntime.Count; i++)
            {
                runScoreXP += ScoreXPItemDatasRuntime[i].GetScoreXP();
            }

            return runScoreXP;
        }

        public void NonAstreaBattleWonAddScoreXPItemData()
        {
            AddScoreXPItemData(nonAstreaBattleWonScoreXPItemData);
        }

        public void AstreaFirstPhaseBattleWon()
        {
            AddScoreXPItemData(astreaFirstPhaseBattleWonScoreXPItemData);
        }

        public void AstreaSecondPhaseBattleWon()
        {
            AddScoreXPItemData(astreaSecondPhaseBattleWonScoreXPItemData);
        }

        /// <summary>
        /// Counts one more of the line, adding the line the first time.
        /// </summary>
        public void AddScoreXPItemData(ScoreXPItemData scoreXPItemData, int amount = 1)
        {
            for (int i = 0; i < ScoreXPItemDatasRuntime.Count; i++)
            {
                if (ScoreXPItemDatasRuntime[i].scoreXPItemData == scoreXPItemData)
                {
                    ScoreXPItemDatasRuntime[i].scoreXPItemAmount += amount;
                    return;
                }
            }

            ScoreXPItemDatasRuntime.Add(new ScoreXPItemDataRuntime(scoreXPItemData, amount));
        }

        public void OnResetToStartRunState()
        {
            ScoreXPItemDatasRuntime.Clear();
            HeartsSacrificedCounter = 0;
            HeartsLostOnBattleCounter = 0;
        }
    }
}
