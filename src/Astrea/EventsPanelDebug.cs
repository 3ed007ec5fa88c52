/*
 * Debug dropdown that jumps straight into a chosen custom event. Start builds the options, and
 * picking one passes the matching setup to the map handler, saves the game, then loads the battle
 * scene.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Astrea
{
	public class EventsPanelDebug : MonoBehaviour
	{
		[Header("Components")]
		[SerializeField] private TMP_Dropdown eventsDropdown = default;
		[Header("Assets")]
		[SerializeField] private CustomEventSetupsList customEventSetupsList = default;
		[SerializeField] private SaveSystem saveSystem = default;
		[SerializeField] private MapHandler mapHandler = default;

		public void EventDropdownValueChanged(int value)
		{
			// Index 0 is the "Events" header added in Start, so choosing it does nothing.
			if (value == 0)
			{
				return;
			}
			string battleName = eventsDropdown.options[value].text;
			mapHandler.SetEventDebug(customEventSetupsList.GetCustomEventSetupsUsingOnlyEventNameDebug(battleName));
			saveSystem.SaveOnBattle(true);
			SceneManager.LoadScene(GameScenesUtils.BATTLE_SCENE);
		}
		private void Start()
		{
			List<TMP_Dropdown.OptionData> dropdownData = new List<TMP_Dropdown.OptionData>();
			dropdownData.Add(new TMP_Dropdown.OptionData("Events"));
			for (int i = 0; i < customEventSetupsList.CustomEventSetups.Count; i++)
			{
				if (customEventSetupsList.CustomEventSetups[i].MuteForDebug == false)
				{
					// Occurrences of "ButtonCustomEventSetup" are removed before
					// "CustomEventSetup". Done in the other order, "Button" would be left behind.
					// For example, "ForestButtonCustomEventSetup" becomes "Forest", and this
					// shortened text is what the lookup receives.
					TMP_Dropdown.OptionData option = new TMP_Dropdown.OptionData(customEventSetupsList.CustomEventSetups[i].name.Replace("ButtonCustomEventSetup", "").Replace("CustomEventSetup","")); ;
					dropdownData.Add(option);
				}
			}
			eventsDropdown.AddOptions(dropdownData);
		}
	}
}
