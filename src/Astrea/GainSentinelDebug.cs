/*
 * Debug dropdowns that grant a sentinel companion. Start lists the shared companions, then the
 * current character's. The level dropdown stores a level index, and picking a sentinel builds a
 * RuntimeCompanion at that level and raises the reward event.
 */
using GalreNia.Events;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Astrea
{
	public class GainSentinelDebug : MonoBehaviour
	{

		//ASSETS
		[Header("Assets")]
		[SerializeField] private CompanionsListsList companionsListsList = default;
		[SerializeField] private PlayerData playerData = default;
		[SerializeField] private RuntimeCompanionEvent OnRuntimeCompanionRewardChosen = default;

		//COMPONENTS
		[Header("Components")]
		[SerializeField] private TMP_Dropdown companionDropdown = default;
		/// <summary>
		/// Index into the companion's level list; it is set by the level dropdown and stays 0 until
		/// then.
		/// </summary>
		private int companionLevel;

		public void SentinelDropdownValueChanged(int value)
		{
			// Index 0 is the "Sentinels" header from Start, so choosing it grants nothing.
			if (value == 0)
			{
				return;
			}
			// The companion is looked up by the asset name shown in the option.
			var companionData = companionsListsList.GetCompanionData(companionDropdown.options[value].text);
			// The chosen level's starting effects go through DuplicateAsList, and the second
			// effects list passed below starts empty.
			var startingEffects = companionData.GetCompanionLevels()[companionLevel].StartingEffects.DuplicateAsList();
			RuntimeCompanion runtimeCompanion = new RuntimeCompanion(companionData, companionLevel, startingEffects, new List<StartingEffect>());
			OnRuntimeCompanionRewardChosen.Raise(runtimeCompanion);
		}
		public void SentinelLevelDropdownValueChanged(int value)
		{
			companionLevel = value;
		}

		private void Start()
		{
			List<TMP_Dropdown.OptionData> dropdownData = new List<TMP_Dropdown.OptionData>();
			dropdownData.Add(new TMP_Dropdown.OptionData("Sentinels"));
			List<CompanionData> companionsData = new List<CompanionData>();
			companionsData.AddRange(companionsListsList.GetCompanionsList(playerData.AnyCharacter).Companions);
			companionsData.AddRange(companionsListsList.GetCompanionsList(playerData.CurrentCharacter).Companions);
			for (int i = 0; i < companionsData.Count; i++)
			{
				TMP_Dropdown.OptionData option = new TMP_Dropdown.OptionData(companionsData[i].name);
				dropdownData.Add(option);
			}
			companionDropdown.AddOptions(dropdownData);
		}
	}
}
