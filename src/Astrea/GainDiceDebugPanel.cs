/*
 * Debug panel, built on DicePoolPanel, that adds any die to the player's bag. Each Initialize call
 * shows and prepares the panel, fills the inherited dices list only the first time, then rebuilds
 * the previews and fades in. OnDiceChosen adds one copy of the die and can also spawn it in 3D.
 */
using Astrea.BattleActions;
using GalreNia.Events;
using NaughtyAttributes;
using UnityEngine;

namespace Astrea
{
	public class GainDiceDebugPanel : DicePoolPanel
	{
		[Header("Character Level Debug")]
		[SerializeField] private bool spawnDiceDebugPanel = default;
		/// <summary>
		/// Used, and shown in the inspector, only when spawnDiceDebugPanel is on.
		/// </summary>
		[SerializeField] [ShowIf("spawnDiceDebugPanel")] private InvokeAction invokeAction = default;

		[Header("Character Level Debug")]
		[SerializeField] private bool dontPickLockedDice = default;

		//ASSETS
		[Header("Assets")]
		[SerializeField] private PlayerData playerData = default;
		[SerializeField] private DicesRewardsListsList dicesRewardsListsList = default;
		[SerializeField] private PlayerDiceInventoryData diceBagInventoryData = default;

		private bool isInit;
		public void Initialize()
		{
			this.gameObject.SetActive(true);
			InitializePanel();
			if (isInit==false)
			{
				isInit = true;
				
				// Unlocked-only mode gathers the shared dice before the current character's; the
				// other branch uses the reverse order.
				if (dontPickLockedDice)
				{
					dices.AddRange(dicesRewardsListsList.GetAllUnlockedDiceAnyCharacter());
					dices.AddRange(dicesRewardsListsList.GetAllUnlockedDiceCurrentCharacter());
				}
				else
				{
					dices.AddRange(dicesRewardsListsList.GetDiceRewardsList(playerData.CurrentCharacter).GetAllDice());
					dices.AddRange(dicesRewardsListsList.GetDiceRewardsList(playerData.AnyCharacter).GetAllDice());
				}
			}

			PopulateDicePreviews();
			fadeCanvasGroup.Fade(true, null);
		}

		public void OnDiceChosen(Dice dice)
		{
			if (spawnDiceDebugPanel)
			{
				invokeAction.Spawn3DDice(dice);
			}
			

			Debug.Log("Dice Added to Bag:" + dice.name);
			diceBagInventoryData.IncreaseDiceAmount(dice, 1, false, true);
		}
	}
}
