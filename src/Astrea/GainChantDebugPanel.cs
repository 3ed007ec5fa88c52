/*
 * Debug panel listing omens the player does not already hold, built on the first Initialize only.
 * When an omen is picked, OnDebugOmenRewardChosen removes every listed entry that shares that
 * omen's data.
 */
using GalreNia.Events;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
	public class GainChantDebugPanel : MonoBehaviour
	{
		//COMP
		[Header("Components")]
		[SerializeField] private Transform omensHolder = default;

		//CHARACTER LEVELS DEBUG
		[Header("Character Level Debug")]
		[SerializeField] private bool dontPickLockedBlessings = default;

		//ASSETS
		[Header("Assets")]
		[SerializeField] private OmensListsList omensListsList = default;
		[SerializeField] private PlayerData playerData = default;
		[SerializeField] private GameObject omenInstanceDebugPrefab = default;
		[SerializeField] private PlayerCurrentOmens playerCurrentOmens = default;
		[SerializeField] private GameController gameController = default;

		private List<OmenInstance> omenInstances = new List<OmenInstance>();
		private bool isInit;
		public void Initialize()
		{
			// Calls after the first do nothing, so omens gained since then are not filtered out
			// here.
			if (isInit == false)
			{
				isInit = true;
				List<OmenData> omensDatas = new List<OmenData>();

				// With the flag set or in a demo, only the omens of the current character's
				// unlocked tiers are offered. Otherwise every omen in the current character's list
				// and in the shared AnyCharacter list is offered.
				if (dontPickLockedBlessings || gameController.IsDemo)
				{
					for (int i = 0; i < omensListsList.CurrentCharacterUnlockedOmenTierOmenDatas.Length; i++)
					{
						omensDatas.AddRange(omensListsList.CurrentCharacterUnlockedOmenTierOmenDatas[i].omenDatas);
					}
				}
				else
				{
					omensDatas.AddRange(omensListsList.GetOmensList(playerData.CurrentCharacter).OmenDatas);
					omensDatas.AddRange(omensListsList.GetOmensList(playerData.AnyCharacter).OmenDatas);
				}



				for (int i = 0; i < playerCurrentOmens.ActiveOmens.Count; i++)
				{
					// List.Remove drops only the first match, so an omen that appears twice in the
					// gathered lists still shows once.
					omensDatas.Remove(playerCurrentOmens.ActiveOmens[i].OmenData);
				}

				for (int i = 0; i < omensDatas.Count; i++)
				{
					var omenInstance = Instantiate(omenInstanceDebugPrefab, omensHolder).GetComponent<OmenInstance>();
					omenInstance.Initialize(omensDatas[i], 0);
					omenInstances.Add(omenInstance);
				}
			}
		}

		public void OnDebugOmenRewardChosen(OmenData omenData)
		{
			//reversed for to destroy all omens with the same Data as omenData
			for (int i = omenInstances.Count - 1; i >= 0; i--)
			{
				if (omenInstances[i].OmenData == omenData)
				{
					Destroy(omenInstances[i].gameObject);
					omenInstances.RemoveAt(i);
				}
			}
		}
	}
}
