/*
 * Scriptable object that sequences omen effects at battle start, battle end, turn start and turn
 * end. Its coroutines pace the visible feedback with waits based on timeBetweenOmenFeedback. Omens
 * register Actions, Funcs and OmenInstance or OmenData entries in its lists. The coroutines run
 * these in a fixed order and pause between them, while the restart methods reset counters and used
 * flags. ResetSO clears every registration, creates the cached WaitForEndOfFrame that the turn
 * coroutines yield, and subscribes the difficulty level's every-X-turns effect. Work is also
 * handed to orionOmensHandler and to the anomalyLevel asset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea {
	[CreateAssetMenuAttribute(fileName = "StartBattleStartEndTurnOmensHandler", menuName = "Data/Battle/Omens System/Handlers/StartBattleStartEndTurnOmensHandler", order = 0)]
	public class StartBattleStartEndTurnOmensHandler : OmensHandler {
		[Header("Orion")]
		[SerializeField]
		private OrionOmensHandler orionOmensHandler;
		[Header("Difficulty Level")]
		[SerializeField]
		private DifficultyLevel anomalyLevel;

		[SerializeField]
		private float timeBetweenOmenFeedback = 1.5f;
		public float TimeBetweenOmenFeedback {
			get {
				return timeBetweenOmenFeedback;
			}
		}

		[NonSerialized]
		public Action TwistedScrollOmenAction;
		[NonSerialized]
		public List<Action> StartOfBattleOmenActions = new List<Action>();
		[NonSerialized]
		public List<OmenInstance> RestartEndBattleOmens = new List<OmenInstance>();
		[NonSerialized]
		public List<OmenData> RestartEndBattleOmensDifficultyLevel = new List<OmenData>();
		[NonSerialized]
		public List<Action> EndOfBattleOmenActions = new List<Action>();
		[NonSerialized]
		public Action SaviorPendantOmenAction;
		[NonSerialized]
		public Action BlazarDiskStartOfBattleOmenAction;
		[NonSerialized]
		public Action LightShieldBeamOmenAction;
		[NonSerialized]
		public List<Action> StartOfTurnOmenCheckActivateActions = new List<Action>();
		[NonSerialized]
		public List<Action> StartOfTurnOmenActions = new List<Action>();
		[NonSerialized]
		public List<OmenInstance> RestartStartTurnOmens = new List<OmenInstance>();
		[NonSerialized]
		public List<Func<int>> DrawAdditionalDieOmenActions = new List<Func<int>>();
		[NonSerialized]
		public List<Action> EndOfTurnOmenActions = new List<Action>();
		[NonSerialized]
		public List<Action> EndOfTurnOmenCheckActivateActions = new List<Action>();
		[NonSerialized]
		public Action PerpetualClockReceiveCorruptionOmenAction;
		[NonSerialized]
		public Action PerpetualClockOmenAction;
		[NonSerialized]
		public Func<int> CrypticMementoOmenAction;
		//private
		[NonSerialized]
		private WaitForEndOfFrame waitForEndOfFrame;

		//Reset Method
		public override void ResetSO() {
			// Cached here so the turn coroutines can yield the same instance each frame.
			waitForEndOfFrame = new WaitForEndOfFrame();
			ResetStartBattle();
			ResetEndBattle();
			ResetStartTurn();
			ResetEndTurn();
			CrypticMementoOmenAction = null;
			SubscribeDifficultyLevelEveryXTurnsEffect();
		}
		//Reset Method

		//Start Battle Methods
		public IEnumerator ActivateStartOfBattleOmenActions() {
			// Difficulty starting effects go onto the player's UnitEffects before any omen runs.
			List<StartingEffect> anomalyLevelStartingEffects = anomalyLevel.GetDifficultyLevelPlayerStartingEffects();
			for (int i = 0; i < anomalyLevelStartingEffects.Count; i++) {
				ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<UnitEffects>().AddEffect(anomalyLevelStartingEffects[i].Effect, anomalyLevelStartingEffects[i].EffectAmount, true, true, null, true);
				// Half a delay follows each effect, so three effects at the default 1.5 add 2.25
				// s.
				yield return new WaitForSeconds(timeBetweenOmenFeedback / 2);
			}

			// The order is fixed: difficulty effects, Twisted Scroll, Savior Pendant, the
			// registered start actions, the Orion heart fragment, and then Blazar Disk, which has
			// no wait after it.
			if (TwistedScrollOmenAction != null) {
				TwistedScrollOmenAction();
				yield return new WaitForSeconds(timeBetweenOmenFeedback);
			}
			if (SaviorPendantOmenAction != null) {
				SaviorPendantOmenAction();
				yield return new WaitForSeconds(timeBetweenOmenFeedback);
			}
			for (int i = 0; i < StartOfBattleOmenActions.Count; i++) {
				StartOfBattleOmenActions[i]();
				yield return new WaitForSeconds(timeBetweenOmenFeedback);
			}
			// This call both checks and triggers the heart fragment, and the wait follows only
			// when it returns true.
			if (orionOmensHandler.IsHeartFragmentActiveAndActivateStartOfBattle()) {
				yield return new WaitForSeconds(timeBetweenOmenFeedback);
			}
			BlazarDiskStartOfBattleOmenAction?.Invoke();
		}
		//Start Battle Methods

		//End Battle Methods
		private void ResetStartBattle() {
			TwistedScrollOmenAction = null;
			StartOfBattleOmenActions.Clear();
			// End-of-battle actions are cleared here together with the start-of-battle hooks, not
			// in ResetEndBattle.
			EndOfBattleOmenActions.Clear();
			SaviorPendantOmenAction = null;
			BlazarDiskStartOfBattleOmenAction = null;
		}

		/// <summary>
		/// Runs the end-of-battle actions, then resets the counter and used flag of each registered
		/// omen. Instance entries also refresh their counter display and stop blinking, while
		/// difficulty entries only reset their data. None of the lists are cleared here, so they
		/// stay until ResetSO.
		/// </summary>
		public void RestartOmensEndOfBattle() {
			for (int i = 0; i < EndOfBattleOmenActions.Count; i++) {
				EndOfBattleOmenActions[i]();
			}
			for (int i = 0; i < RestartEndBattleOmens.Count; i++) {
				OmenInstance omenInstance = RestartEndBattleOmens[i];
				omenInstance.OmenData.RestartCounter();
				omenInstance.OmenData.ToggleAlreadyUsed(false);
				omenInstance.UpdateOmenCounter();
				omenInstance.StopBlinkingFeedback();
			}
			for (int i = 0; i < RestartEndBattleOmensDifficultyLevel.Count; i++) {
				OmenData omenData = RestartEndBattleOmensDifficultyLevel[i];
				omenData.RestartCounter();
				omenData.ToggleAlreadyUsed(false);
			}
		}

		private void ResetEndBattle() {
			RestartEndBattleOmens.Clear();
			RestartEndBattleOmensDifficultyLevel.Clear();
		}
		//End Battle Methods

		//Start Turn Methods
		public IEnumerator ActivateLightShieldBeamOmenAction() {
			// Waits half the delay and fires only when the action is set; otherwise the coroutine
			// ends at once.
			if (LightShieldBeamOmenAction != null) {
				yield return new WaitForSeconds(timeBetweenOmenFeedback / 2);
				LightShieldBeamOmenAction();
			}
		}

		/// <summary>
		/// Same reset as at battle end, but without StopBlinkingFeedback.
		/// </summary>
		public void RestartOmensStartOfPlayerTurn() {
			for (int i = 0; i < RestartStartTurnOmens.Count; i++) {
				OmenInstance omenInstance = RestartStartTurnOmens[i];
				omenInstance.OmenData.RestartCounter();
				omenInstance.OmenData.ToggleAlreadyUsed(false);
				omenInstance.UpdateOmenCounter();
			}
		}

		public IEnumerator ActivateStartOfTurnOmenActions() {
			// The check actions run back to back with no pauses. StartOfTurnOmenActions is read
			// only after three end-of-frame yields, so entries added before that point are
			// included.
			for (int i = 0; i < StartOfTurnOmenCheckActivateActions.Count; i++) {
				StartOfTurnOmenCheckActivateActions[i]();
			} 
			yield return waitForEndOfFrame;
			yield return waitForEndOfFrame;
			yield return waitForEndOfFrame;
			if (StartOfTurnOmenActions.Count > 0) {
				yield return new WaitForSeconds(timeBetweenOmenFeedback / 2);
			}
			for (int i = 0; i < StartOfTurnOmenActions.Count; i++) {
				StartOfTurnOmenActions[i]();
				yield return new WaitForSeconds(timeBetweenOmenFeedback);
			}
			// Cleared after running, so a start-of-turn action fires once and does not fire on
			// later turns unless it is added again.
			StartOfTurnOmenActions.Clear();
		}

		/// <summary>
		/// Sums every Func's result: entries returning 1 and 2 give 3, and no entries give 0.
		/// </summary>
		public int GetDrawAdditionalDieAmountOmens() {
			int amount = 0;
			for (int i = 0; i < DrawAdditionalDieOmenActions.Count; i++) {
				amount += DrawAdditionalDieOmenActions[i]();
			}
			return amount;
		}

		/// <summary>
		/// Called at the end of ResetSO, after all the lists have been cleared.
		/// </summary>
		private void SubscribeDifficultyLevelEveryXTurnsEffect() {
			anomalyLevel.InitializeDifficultyLevelEveryXTurnsEffect();
		}

		private void ResetStartTurn() {
			LightShieldBeamOmenAction = null;
			StartOfTurnOmenCheckActivateActions.Clear();
			StartOfTurnOmenActions.Clear();
			RestartStartTurnOmens.Clear();
			DrawAdditionalDieOmenActions.Clear();
		}
		//Start Turn Methods

		//End Turn Methods
		public IEnumerator ActivateEndOfTurnOmenActions(Action discardDiceAction = null) {
			for (int i = 0; i < EndOfTurnOmenCheckActivateActions.Count; i++) {
				EndOfTurnOmenCheckActivateActions[i]();
			}
			yield return waitForEndOfFrame;
			yield return waitForEndOfFrame;
			yield return waitForEndOfFrame;
			// The half-delay lead-in happens only if something below will run, the Perpetual Clock
			// included.
			if (EndOfTurnOmenActions.Count > 0 || PerpetualClockReceiveCorruptionOmenAction != null) {
				yield return new WaitForSeconds(timeBetweenOmenFeedback / 2);
			}
			for (int i = 0; i < EndOfTurnOmenActions.Count; i++) {
				EndOfTurnOmenActions[i]();
				yield return new WaitForSeconds(timeBetweenOmenFeedback);
			}
			// The Perpetual Clock's corruption comes after the other end-of-turn actions.
			// Afterwards the clock and the list are both dropped, so each one runs once per
			// registration.
			if (PerpetualClockReceiveCorruptionOmenAction != null) {
				PerpetualClockReceiveCorruptionOmenAction();
				yield return new WaitForSeconds(timeBetweenOmenFeedback);
			}
			PerpetualClockReceiveCorruptionOmenAction = null;
			EndOfTurnOmenActions.Clear();
			// The optional discard callback runs last, after every feedback wait.
			discardDiceAction?.Invoke();
		}

		/// <summary>
		/// Runs the clock action and returns true when it is set, and returns false otherwise.
		/// </summary>
		public bool IsPerpetualClockOmenActiveActivateAction() {
			if (PerpetualClockOmenAction != null) {
				PerpetualClockOmenAction();
				return true;
			}
			return false;
		}
		private void ResetEndTurn() {
			EndOfTurnOmenActions.Clear();
			EndOfTurnOmenCheckActivateActions.Clear();
			PerpetualClockReceiveCorruptionOmenAction = null;
			PerpetualClockOmenAction = null;
		}
		//End Turn Methods

		public int GetCrypticMementoOmenActionAmount() {
			// Returns the memento's amount when it is set, and 0 otherwise.
			if (CrypticMementoOmenAction != null) {
				return CrypticMementoOmenAction();
			}
			return 0;
		}
	}
}
