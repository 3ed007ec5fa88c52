/*
 * Builds one button for each FMOD event found in six named banks, sorted by path. Each button
 * plays its event once, and a separate handler stops all SFX, music and ambience.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
	public class SFXMixingDebug : MonoBehaviour
	{

		[SerializeField] private GameObject playSFXButtonPrefab = default;
		[SerializeField] private Transform buttonsHolder = default;

		List<string> eventPaths = new List<string>();
		void Start()
		{
			PopulateEventPaths("SFX");
			PopulateEventPaths("UI");
			PopulateEventPaths("Music");
			PopulateEventPaths("Amb");
			PopulateEventPaths("Cutscenes");
			PopulateEventPaths("Master");
			eventPaths.Sort();
			for (int i = 0; i < eventPaths.Count; i++)
			{
				var newButton = Instantiate(playSFXButtonPrefab, buttonsHolder).GetComponent<Button>();
				// The path is copied to a local so that each listener captures its own path
				// instead of the shared loop index.
				string eventPath = eventPaths[i];
				newButton.onClick.AddListener(() => FMODUnity.RuntimeManager.PlayOneShot(eventPath));
				newButton.GetComponentInChildren<TextMeshProUGUI>().SetText(eventPath);
			}
		}

		private void PopulateEventPaths(string bankName)
		{
			// The bank is loaded from a file but read back by its bank path; for example, "SFX"
			// loads "SFX.bank" and then reads "bank:/SFX".
			FMODUnity.RuntimeManager.LoadBank(bankName + ".bank");
			FMOD.Studio.Bank bank;
			FMODUnity.RuntimeManager.StudioSystem.getBank("bank:/" + bankName, out bank);
			FMOD.Studio.EventDescription[] eventDescriptions;
			bank.getEventList(out eventDescriptions);
			foreach (var eventDescription in eventDescriptions)
			{
				eventDescription.getPath(out string temp);
				eventPaths.Add(temp);
			}
		}

		public void StopAllSFXButtonPressed()
		{
			ReferenceSingleton<SFXHandler>.Instance.StopAllSFX();
			BackgroundMusic.instance.StopAllBGMAndAmbience();
		}
	}
}
