/*
 * Asset holding a list of run records. Each RunData stores a finished run's date, duration,
 * character, outcome, difficulty, path, blessings, companions, dice inventory and levels as
 * serializable fields.
 */
using System;
using System.Collections.Generic;
using Astrea;
using UnityEngine;

[CreateAssetMenu(fileName = "RunStatsData", menuName = "Data/RunStatsData")]
public class RunStatsData : ScriptableObject
{
	public List<RunData> datas;

	[System.Serializable]
	public class RunData
	{
		public string playedDate;
		public string runTime;

		public string character;
		public string winLose;

		public string difficulty;

		public List<string> path;
		public List<string> blessings;
		public RuntimeCompanionSaveList sentinels;

		public DiceInventorySave diceInventorySave;

		public int runScoreXP;

		public int anomalyLevel;
		public int astreaLevel;
		public RunData(float runTime, string character, string winLose, string difficulty, List<string> path, List<string> blessings, RuntimeCompanionSaveList sentinels, DiceInventorySave diceInventorySave, int runScoreXP, int anomalyLevel, int astreaLevel)
		{
			// Local time, written as day-month-year followed by a 24-hour time.
			playedDate = DateTime.Now.ToString("dd-MM-yyyy - HH:mm");

			TimeSpan time = TimeSpan.FromSeconds(runTime);

			// Only the Hours, Minutes and Seconds parts are used, so whole days are dropped and
			// fractions are cut off. For example, 90061.5 s (1 day 1 h 1 m 1.5 s) becomes "1h 1m
			// 1s".
			this.runTime = string.Format("{0}h {1}m {2}s", time.Hours, time.Minutes, time.Seconds);
			
			this.character = character;

			this.winLose = winLose;

			this.difficulty = difficulty;

			// The lists and objects are stored by reference, so later changes through the caller's
			// references show up in this record.
			this.path = path;
			this.blessings = blessings;
			this.sentinels = sentinels;

			this.diceInventorySave = diceInventorySave;

			this.runScoreXP = runScoreXP;

			this.anomalyLevel = anomalyLevel;
			this.astreaLevel = astreaLevel;
		}
	}
}
