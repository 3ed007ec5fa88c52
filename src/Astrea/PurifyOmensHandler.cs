/*
 * Scriptable object that acts as a hub: omens register callbacks for purify events, and the purify
 * flow calls them back through its methods. The notification hooks are lists of Action, each run
 * in list order. The modifier hooks are lists of Func that fold an amount through every entry,
 * each one receiving the previous one's output. A few hooks are single delegates that run only
 * when set. No callback is serialized, and ResetSO clears every list and nulls every single
 * delegate.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea {
	[CreateAssetMenu(fileName = "PurifyOmensHandler", menuName = "Data/Battle/Omens System/Handlers/PurifyOmensHandler", order = 0)]
	public class PurifyOmensHandler : OmensHandler {
		//Events
		[NonSerialized]
		public List<Action> OnPlayerDealPurifyOmenActions = new List<Action>();
		[NonSerialized]
		public List<Action> OnPlayerDealPurifyOnEnemyOmenActions = new List<Action>();
		[NonSerialized]
		public List<Action> OnPlayerDealPurifyOnSentinelsOmenActions = new List<Action>();
		/// <summary>
		/// Applied first among the dealer-side modifiers, in the order the omens were registered.
		/// </summary>
		[NonSerialized]
		public List<Func<int, int>> OnPlayerDealPurifyStartModifierOmenActions = new List<Func<int, int>>();
		[NonSerialized]
		public List<Func<int, GameObject, int>> OnPlayerDealPurifyOnTargetModifierOmenActions = new List<Func<int, GameObject, int>>();
		/// <summary>
		/// Receives the player's current corruption as a float.
		/// </summary>
		[NonSerialized]
		public Action<float> ZenithRingFeedbackAction; 
		[NonSerialized]
		public Action AzimuthRingFeedbackAction; 
		/// <summary>
		/// A single slot rather than a list, so assigning a new modifier replaces the previous one.
		/// </summary>
		[NonSerialized]
		public Func<int, int> OnPlayerDealPurifyBlazarDiskOmenAction;
		[NonSerialized]
		public List<Func<int, int>> OnPlayerDealPurifyFinalModifierOmenActions = new List<Func<int, int>>();
		[NonSerialized]
		public Action<GameObject> OnEnemyPurifiedSyzygyStarDealCorruptionOmenAction;
		[NonSerialized]
		public List<Func<int, int>> OnAnyTargetReceivePurifyModifierOmenActions = new List<Func<int, int>>();
		[NonSerialized]
		public List<Func<int, int>> OnEnemyReceivePurifyModifierOmenActions = new List<Func<int, int>>();
		[NonSerialized]
		public Action DicesmithHelmetAction;
		/// <summary>
		/// Each entry receives the amount by which purify was exceeded.
		/// </summary>
		[NonSerialized]
		public List<Action<int>> OnPlayerAndSentinelsExceededPurifyActions = new List<Action<int>>();

		//Events Methods
		#region  ------PL------
		public void OnPlayerDealPurify() {
			// Count is read on every pass, so an action that adds to this list during the loop is
			// reached in the same pass.
			for (int i = 0; i < OnPlayerDealPurifyOmenActions.Count; i++) {
				OnPlayerDealPurifyOmenActions[i]();
			}
		}

		public void OnPlayerDealPurifyOnEnemies() {
			for (int i = 0; i < OnPlayerDealPurifyOnEnemyOmenActions.Count; i++) {
				OnPlayerDealPurifyOnEnemyOmenActions[i]();
			}
		}

		public void OnPlayerDealPurifyOnSentinels() {
			for (int i = 0; i < OnPlayerDealPurifyOnSentinelsOmenActions.Count; i++) {
				OnPlayerDealPurifyOnSentinelsOmenActions[i]();
			}
		}

		/// <summary>
		/// Folds the amount through each modifier in list order. For example, with x+2 then x*2, an
		/// input of 5 becomes 7 and then 14; reversing the order gives 12. With no entries the
		/// input comes back unchanged.
		/// </summary>
		public int OnPlayerDealPurifyStartModifiers(int purifyAmount) {
			for (int i = 0; i < OnPlayerDealPurifyStartModifierOmenActions.Count; i++) {
				purifyAmount = OnPlayerDealPurifyStartModifierOmenActions[i](purifyAmount);
			}
			return purifyAmount;
		}
		public int OnPlayerDealPurifyBlazarDiskModifier(int purifyAmount) {
			// With no modifier set, the amount passes through untouched.
			if (OnPlayerDealPurifyBlazarDiskOmenAction != null) {
				purifyAmount = OnPlayerDealPurifyBlazarDiskOmenAction(purifyAmount);
			}
			return purifyAmount;
		}
		public void OnPlayerPurifiedCorruptedCheckZenithRingOmenFeedback(float playerCurrentCorruption) {
			ZenithRingFeedbackAction?.Invoke(playerCurrentCorruption);
		}
		public void OnPlayerHeartModifiedCheckAzimuthRingOmenFeedback() {
			AzimuthRingFeedbackAction?.Invoke();
		}
		/// <summary>
		/// Every modifier receives the running amount and the same target, so an entry can change
		/// its effect depending on which target is hit.
		/// </summary>
		public int OnPlayerDealPurifyOnTargetModifier(int purifyAmount, GameObject target) {
			for (int i = 0; i < OnPlayerDealPurifyOnTargetModifierOmenActions.Count; i++) {
				purifyAmount = OnPlayerDealPurifyOnTargetModifierOmenActions[i](purifyAmount, target);
			}
			return purifyAmount;
		}

		/// <summary>
		/// Same fold as the start modifiers, but over the final-stage list.
		/// </summary>
		public int OnPlayerDealPurifyFinalModifier(int purifyAmount) {
			for (int i = 0; i < OnPlayerDealPurifyFinalModifierOmenActions.Count; i++) {
				purifyAmount = OnPlayerDealPurifyFinalModifierOmenActions[i](purifyAmount);
			}
			return purifyAmount;
		}

		public void OnEnemyPurifiedSyzygyStarDealCorruption(GameObject enemy) {
			OnEnemyPurifiedSyzygyStarDealCorruptionOmenAction?.Invoke(enemy);
		}
		#endregion  ------PL------

		#region  ------SR------
		/// <summary>
		/// Receiver-side fold that applies to any target, kept in its own list apart from the
		/// enemy-only modifiers below.
		/// </summary>
		public int OnAnyTargetReceivePurifyModifiers(int purifyAmount) {
			for (int i = 0; i < OnAnyTargetReceivePurifyModifierOmenActions.Count; i++) {
				purifyAmount = OnAnyTargetReceivePurifyModifierOmenActions[i](purifyAmount);
			}
			return purifyAmount;
		}

		/// <summary>
		/// Fold over the enemy-only receive modifiers; with none registered the amount is returned
		/// as given.
		/// </summary>
		public int OnEnemiesReceivePurifyModifiers(int purifyAmount) {
			for (int i = 0; i < OnEnemyReceivePurifyModifierOmenActions.Count; i++) {
				purifyAmount = OnEnemyReceivePurifyModifierOmenActions[i](purifyAmount);
			}
			return purifyAmount;
		}

		public void DiceAddedToDicePoolCheckDicesmithHelmetAction() {
			DicesmithHelmetAction?.Invoke();
		}
		/// <summary>
		/// Every listener is notified with the same exceeded amount, and nothing is returned.
		/// </summary>
		public void OnPlayerAndSentinelsExceededPurify(int exceedPurifyAmount) {
			for (int i = 0; i < OnPlayerAndSentinelsExceededPurifyActions.Count; i++) {
				OnPlayerAndSentinelsExceededPurifyActions[i](exceedPurifyAmount);
			}
		}
		#endregion ------SR------
		//Events Methods

		public override void ResetSO() {
			// After this runs, every event method does nothing and every modifier method returns
			// its input unchanged, until omens register again.
			OnPlayerDealPurifyOmenActions.Clear();
			OnPlayerDealPurifyOnEnemyOmenActions.Clear();
			OnPlayerDealPurifyOnSentinelsOmenActions.Clear();
			OnPlayerDealPurifyStartModifierOmenActions.Clear();
			OnPlayerDealPurifyOnTargetModifierOmenActions.Clear();
			//ZenithRing
			ZenithRingFeedbackAction = null;
			//AzimouthRing
			AzimuthRingFeedbackAction = null;
			//Blazar Disk
			OnPlayerDealPurifyBlazarDiskOmenAction = null;
			//Purify Final
			OnPlayerDealPurifyFinalModifierOmenActions.Clear();
			//Syzygy Star
			OnEnemyPurifiedSyzygyStarDealCorruptionOmenAction = null;
			//Target Final Purify
			OnAnyTargetReceivePurifyModifierOmenActions.Clear();
			OnEnemyReceivePurifyModifierOmenActions.Clear();
			//Dicesmith Helmet
			DicesmithHelmetAction = null;
			//Slate of Plenty
			OnPlayerAndSentinelsExceededPurifyActions.Clear();
		}
	}
}
