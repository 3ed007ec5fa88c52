/*
 * A reward that adds goldAmount to the player's gold, run as a coroutine on the shared
 * CoroutineHandler. Flags choose one of three modes. On the map, the gold is added and saved at
 * once. During an event, it is added immediately and control goes back to the events panel, to the
 * map through the end-of-battle state, or stays where it is. Otherwise the normal reward state
 * runs, with optional animation delays, before the end-of-battle state is entered.
 */
using System.Collections;
using DemiLib;
using FMOD.Studio;
using FMODUnity;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;
using Debug = UnityEngine.Debug;
using GalreNia.Events;

namespace Astrea
{
	// modify player's gold
	[CreateAssetMenu(fileName = "GoldReward", menuName = "Data/Rewards/GoldReward", order = 0)]
	public class GoldReward : Reward
	{
		private const string starShardsRewardID       = "StarShardsReward_D";

		#region SAVE SYSTEM

		[Header("Save System")]

		[SerializeField]
		private SaveSystem saveSystem;

		#endregion
		
		#region ASSETS

		[Header("Assets")]
		[SerializeField]
		private PlayerData                                                                        playerData;

		[SerializeField] private int goldAmount;

		[SerializeField] private bool gettingGoldOnMap;

		[SerializeField] private bool gettingGoldOnEventNoDelay;

		[SerializeField, ShowIf(nameof(gettingGoldOnEventNoDelay))] private bool dontGoToEndOfBattleState;

		[SerializeField, ShowIf(nameof(gettingGoldOnEventNoDelay))]
		private bool goBackToEventsPanel;

		[SerializeField, ShowIf(nameof(goBackToEventsPanel))]
		private VoidEvent OnAfterRewardFadeInCanvasAndUpdateEventsPanel;

		[SerializeField, ShowIf(nameof(goldAmountHigherThanZero))]
		private MiscOmensHandler miscOmensHandler;

		private bool goldAmountHigherThanZero => goldAmount > 0;
		#endregion
		
		public override string GetRewardName()
		{
			return Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(starShardsRewardID), goldAmount);
		}

		public override void GetReward()
		{
			Debug.Log("-----------GET GOLD REWARD------------");
			GalreNia.CoroutineHandler.Instance.Run(GetGoldCoroutine());
		}

		private IEnumerator GetGoldCoroutine()
		{
			// gettingGoldOnMap takes precedence over the event flags when both are set.
			if (gettingGoldOnMap)
			{
				playerData.ModifyGold(goldAmount);
				saveSystem.SaveGold(true);
			}
			else
			{
				if (gettingGoldOnEventNoDelay)
				{
					GameStateManager.Instance.SetPlayerRewardStateState();
					playerData.ModifyGold(goldAmount);
					if (goBackToEventsPanel)
					{
						OnAfterRewardFadeInCanvasAndUpdateEventsPanel.Raise();
					}
					else
					{
						// This waits for one end of frame, then forces a map transition without
						// delays through the end-of-battle state.
						if (!dontGoToEndOfBattleState)
						{
							yield return new WaitForEndOfFrame();
							GameStateManager.Instance.EndOfBattleState.GoToMapCoroutineWithoutDelays = true;
							GameStateManager.Instance.SetEndOfBattleStateWithQueueLockFalse();
						}
					}
				}
				else
				{
					// The flag is read once at the start, so a change during the waits does not
					// affect this run.
					bool disableRewardsAnimation = GameplayHandler.Instance.DisableRewardsAnimation;

					GameStateManager.Instance.SetPlayerRewardStateState();

					// Positive amounts wait for three ends of frame before the omen check. Zero or
					// negative amounts skip both the check and the first delay.
					if (goldAmount > 0)
					{
						yield return new WaitForEndOfFrame();

						yield return new WaitForEndOfFrame();
						
						yield return new WaitForEndOfFrame();
						
						// While IsCrimsomVaultActive returns true, no gold is added here and the
						// state moves on at once.
						if (!miscOmensHandler.IsCrimsomVaultActive())
						{
							Debug.Log("-----------GET GOLD REWARD NO CRIMSOMVAULT------------");

							if (!disableRewardsAnimation)
							{
								// With animations on, the gold changes 0.25 s after the frame
								// waits and the state changes 1.1 s after that, about 1.35 s in
								// total.
								yield return new WaitForSeconds(0.25f);
							}
							
							playerData.ModifyGold(goldAmount);
							
							if (!disableRewardsAnimation)
							{
								yield return new WaitForSeconds(1.1f);
							}
							Debug.Log("-----------GET GOLD REWARD GO END OF BATTLE STATE------------");
							GameStateManager.Instance.SetEndOfBattleStateWithQueueLockFalse();
						}
						else
						{
							GameStateManager.Instance.SetEndOfBattleStateWithQueueLockFalse();
						}
					}
					else
					{
						playerData.ModifyGold(goldAmount);
						if (!disableRewardsAnimation)
						{
							yield return new WaitForSeconds(1.1f);
						}

						GameStateManager.Instance.SetEndOfBattleStateWithQueueLockFalse();
					}
				}
			}
		}
	}
}
