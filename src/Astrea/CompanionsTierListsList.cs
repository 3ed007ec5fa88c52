/*
 * Groups companion tier lists so callers can collect companions by rarity tier, fetch the list for
 * one tier, or find a companion by name across all tiers. The name search and
 * GetCompanionsTierList return the first match in array order.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea {

	[CreateAssetMenu(fileName = "CompanionsTierListsList", menuName = "Data/Battle/Companions/CompanionsTierLists Lists")]
	public class CompanionsTierListsList : ScriptableObject{
		
		[Header("Lists")] 
		[SerializeField] private CompanionsTierList[] companionsLists;
		
		public CompanionsTierList[] CompanionsLists => companionsLists;

		public List<CompanionData> GetCompanionsTierListCompanionDatas(CompanionRarityTier companionRarityTier)
		{
			List<CompanionData> companionDatas = new List<CompanionData>();
			// Collects every tier list whose tier appears in the rarity tier, in companionsLists
			// order. A tier listed twice in CompanionTiers adds its companions twice. Example:
			// tiers [A, B] over lists A = [x] and B = [y, z] give [x, y, z].
			for (int i = 0; i < companionsLists.Length; i++)
			{
				for (int j = 0; j < companionRarityTier.CompanionTiers.Length; j++)
				{
					if(companionsLists[i].CompanionTier == companionRarityTier.CompanionTiers[j])
					{
						companionDatas.AddRange(companionsLists[i].Companions);
					}
				}
			}
			return companionDatas;
		}

		public CompanionsTierList GetCompanionsTierList(CompanionTier companionTier)
		{
			for (int i = 0; i < companionsLists.Length; i++)
			{
				if(companionsLists[i].CompanionTier == companionTier)
					return companionsLists[i];
			}
			Debug.LogError("CompanionList: " + companionTier + "not found");
			return null;
		}
		
		public CompanionData GetCompanionData(string companionName)
		{
			CompanionData companion = null;
			for (int i = 0; i < companionsLists.Length; i++)
			{
				// Lists stay silent on a miss, so only the one warning below is logged; the result
				// is null when nothing matched.
				companion = companionsLists[i].GetCompanionData(companionName, false);
				if(companion != null)
					return companion;
			}
			
			Debug.LogWarning("Companion: " + companionName + " not found");
			return companion;
		}

		public void ClearModdedCompanions()
		{
			// Here each tier list only has null entries pruned from Companions.
			companionsLists.InteractThroughItems(item =>
			{
				item.Companions.RemoveNullObjects();
			});
		}
		
	}
}
