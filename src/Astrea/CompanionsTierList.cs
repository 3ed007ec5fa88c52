/*
 * A companion list tagged with one CompanionTier, with a name lookup that ignores case.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu (fileName = "CompanionsTierList", menuName = "Data/Battle/Companions/CompanionsTier List")]
	public class CompanionsTierList : ScriptableObject
	{
		[Header("Tier")]
		[SerializeField] private CompanionTier companionTier;
		
		[Header("Basic Dices")] 
		[SerializeField] private List<CompanionData> companions = new List<CompanionData>();
		
		public CompanionTier CompanionTier => companionTier;
		
		public List<CompanionData> Companions => companions;

		public CompanionData GetCompanionData(string companionName, bool logError = true)
		{
			// Both sides are lowered, so "Frost" matches an asset named "frost". The first match
			// in list order wins, and a miss returns null, logging only when logError is true.
			string companionNameLower = companionName.ToLower();
			
			for (int i = 0; i < companions.Count; i++)
			{
				if(companionNameLower == companions[i].name.ToLower())
				{
					return companions[i];
				}
			}
			
			if(logError)
				Debug.LogError("Companion: " + companionName + " not found. Searching Name: " + companionNameLower);
			return null;
		}
	}
}
