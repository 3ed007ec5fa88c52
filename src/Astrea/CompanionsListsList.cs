/*
 * Holds one companion list per character and keeps each companion's compendium state (Locked,
 * Discovered or Undiscovered) in step with DiscoveredSentinels, a list of discovered companion
 * names. LoadDiscoveredSentinels asks the save system to load, then maps that name list onto the
 * companion assets. SentinelsDiscovered and the reset methods change the asset states and the name
 * list together, then ask the save system to save. The counting methods read the states back for
 * progress totals.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea{

	[CreateAssetMenu (fileName = "CompanionsListsList", menuName = "Data/Battle/Companions/CompanionsList Lists")]
	public class CompanionsListsList : ScriptableObject
    {
		/// <summary>
		/// One list per character. Every lookup and count below walks these in array order, and
		/// GetCompanionsList returns the first list whose Character matches.
		/// </summary>
		[Header("Lists")] 
		[SerializeField] private CompanionsList[] companionsLists;
		public List<CompanionData> CompanionsThatCantBePickedOnRecycleAction;
		public List<CompanionData> CompanionsThatCantBePickedOnEmulate;
		
		/// <summary>
		/// Only pruned in LoadDiscoveredSentinels; no method here otherwise reads its companions.
		/// </summary>
		[SerializeField] private CompanionsList allCompanionsList;
	
		/// <summary>
		/// Asset names of discovered companions. SentinelsDiscovered appends each newly discovered
		/// name once, and SetAllCompanionsToUndiscoveredOrLocked clears the list.
		/// </summary>
		[Header("Runtime")] 
		public List<string> DiscoveredSentinels = new List<string>();
		[Header("Progression System")]
		[SerializeField] private SaveSystem saveSystem;
		[SerializeField] private GameController gameController;

		public CompanionsList[] CompanionsLists => companionsLists;

		public CompanionsList GetCompanionsList(Character character)
		{
			for (int i = 0; i < companionsLists.Length; i++)
			{
				if(companionsLists[i].Character == character)
					return companionsLists[i];
			}
			// On a miss this logs and returns null, so GetCharacterSentinelDiscoveredAmount throws
			// when it reads Companions from the result.
			Debug.LogError("CompanionList: " + character.name + "not found");
			return null;
		}
		
		public CompanionData GetCompanionData(string companionName)
		{
			CompanionData companion = null;
			for (int i = 0; i < companionsLists.Length; i++)
			{
				// Passing false keeps each list silent on a miss, so a name absent from every list
				// produces only the single warning below.
				companion = companionsLists[i].GetCompanionData(companionName, false);
				if(companion != null)
					return companion;
			}
			
			Debug.LogWarning("Companion: " + companionName + " not found");
			// Reached only when no list matched, so this returns null.
			return companion;
		}

		public void LoadDiscoveredSentinels()
		{
			// Null entries are pruned first because the state loop below reads CompendiumItemState
			// from every entry it gathers.
			companionsLists.InteractThroughItems(item =>
			{
				item.Companions.RemoveNullObjects();
			});
			
			allCompanionsList.Companions.RemoveNullObjects();
			
			saveSystem.LoadDiscoveredSentinels();

			List<CompanionData> allCompanions = new List<CompanionData>();
			for (int i = 0; i < companionsLists.Length; i++)
			{
				allCompanions.AddRange(companionsLists[i].Companions);
			}

			for (int i = 0; i < allCompanions.Count; i++)
			{
				// Locked companions keep their state. Every other companion becomes Discovered
				// when its asset name is in DiscoveredSentinels and Undiscovered otherwise, so a
				// stale Discovered flag is reset.
				if(allCompanions[i].CompendiumItemState != CompendiumItemState.Locked)
				{
					if(DiscoveredSentinels.Contains(allCompanions[i].name))
					{
						allCompanions[i].SetCompendiumItemState(CompendiumItemState.Discovered);
					}
					else
					{
						allCompanions[i].SetCompendiumItemState(CompendiumItemState.Undiscovered);
					}
				}
			}
		}
		
		public void SentinelsDiscovered(List<CompanionData> companionDatas)
		{
			// In demo mode nothing changes and nothing is saved.
			if (gameController.IsDemo)
				return;
			
			for (int i = 0; i < companionDatas.Count; i++)
			{
				// Skipping entries that are already Discovered keeps the names unique: when a
				// companion appears twice in the input, the second pass sees Discovered and adds
				// nothing. Locked companions are not skipped and become Discovered.
				if(companionDatas[i].CompendiumItemState != CompendiumItemState.Discovered)
				{
					companionDatas[i].SetCompendiumItemState(CompendiumItemState.Discovered);
					DiscoveredSentinels.Add(companionDatas[i].name);
				}
			}
			// Saves even when no state changed.
			saveSystem.SaveDiscoveredSentinels(true);
		}

		public void SetAllSentinelsDiscovered()
		{
			List<CompanionData> allCompanions = new List<CompanionData>();
			for (int i = 0; i < companionsLists.Length; i++)
			{
				allCompanions.AddRange(companionsLists[i].Companions);
			}
			// Routed through SentinelsDiscovered, so the demo guard and the save both apply.
			SentinelsDiscovered(allCompanions);
		}

		public void SetAllCompanionsToUndiscoveredOrLocked()
		{
			// Every companion becomes Undiscovered, Locked ones included, and this path has no
			// demo check.
			SetAllCompanionsToUndiscovered();
			DiscoveredSentinels.Clear();
			saveSystem.SaveDiscoveredSentinels(true);
		}
		
		public void SetAllCompanionsToUndiscovered()
		{
			for (int i = 0; i < companionsLists.Length; i++)
			{
				List<CompanionData> companions = companionsLists[i].Companions;
				for (int j = 0; j < companions.Count; j++)
				{
					companions[j].SetCompendiumItemState(CompendiumItemState.Undiscovered);
				}
			}
		}
		
		public float GetSentinelDiscoveredAmount()
		{
			// Both this count and GetSentinelTotal are floats, so a ratio of them, such as 3 / 12,
			// gives 0.25 rather than an integer 0.
			float sentinelAmount = 0;
			for (int i = 0; i < companionsLists.Length; i++)
			{
				List<CompanionData> companions = companionsLists[i].Companions;
				for (int j = 0; j < companions.Count; j++)
				{
					if(companions[j].CompendiumItemState == CompendiumItemState.Discovered)
					{
						sentinelAmount++;
					}
				}
			}
			return sentinelAmount;
		}
		
		public float GetSentinelTotal()
		{
			float total = 0;
			for (int i = 0; i < companionsLists.Length; i++)
			{
				total += companionsLists[i].Companions.Count;
			}
			return total;
		}
		
		public float GetCharacterSentinelDiscoveredAmount(Character character)
		{
			float sentinelAmount = 0;
			// A character without a list makes GetCompanionsList return null, and this line then
			// throws.
			List<CompanionData> companions = GetCompanionsList(character).Companions;
			for (int j = 0; j < companions.Count; j++)
			{
				if(companions[j].CompendiumItemState == CompendiumItemState.Discovered)
				{
					sentinelAmount++;
				}
			}
			return sentinelAmount;
		}

		public void ClearModdedCompanions()
		{
			// Each character list handles its own modded entries.
			companionsLists.InteractThroughItems(item =>
			{
				item.ClearModdedCompanions();
			});
		}
	}
}
