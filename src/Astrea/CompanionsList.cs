using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
	/// <summary>
	/// The sentinels of one character (or of any character).
	/// </summary>
	[CreateAssetMenu (fileName = "CompanionsList", menuName = "Data/Battle/Companions/Companions List")]
	public class CompanionsList : ScriptableObject
	{
		[Header("Character")]
		[SerializeField] private Character character;

		[Header("Companions")]
		[SerializeField] private List<CompanionData> companions = new List<CompanionData>();

		public Character Character => character;

		public List<CompanionData> Companions => companions;

		public CompanionData GetCompanionData(string companionName, bool logError = true)
		{
			// The name is compared in lower case, as CompanionsTierList does.
			string companionNameLower = companionName.ToLower();

			for (int i = 0; i < companions.Count; i++)
			{
				if (companionNameLower == companions[i].name.ToLower())
				{
					return companions[i];
				}
			}

			if (logError)
				Debug.LogError("Companion: " + companionName + " not found. Searching Name: " + companionNameLower);
			return null;
		}

		/// <summary>
		/// Sentinels added by mods are destroyed when the mods are cleared; the entries left null
		/// are removed.
		/// </summary>
		public void ClearModdedCompanions()
		{
			companions.RemoveNullObjects();
		}
	}
}
