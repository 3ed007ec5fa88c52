/*
 * Scriptable object holding the omen hooks tied to corruption afflictions and to several named
 * omens. Three callback lists are each run with the affliction amount. The single-delegate hooks
 * double as on/off flags, because their Is...Active queries only test whether the delegate is set.
 * behenianChakramActive is a public flag that this class only reads and resets. ResetSO clears the
 * lists, nulls each delegate and lowers the flag, but leaves the serialized
 * hourglassModuleOmenData alone.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea {
	[CreateAssetMenuAttribute(fileName = "SothisOmensHandler", menuName = "Data/Battle/Omens System/Handlers/SothisOmensHandler", order = 0)]
	public class SothisOmensHandler : OmensHandler {
		[SerializeField]
		private HourglassModuleOmenData hourglassModuleOmenData;

		//Generic Events
		[NonSerialized]
		public List<Action<int>> OnPlayerCorruptAfflictionSingleTimeOmenActions = new List<Action<int>>();
		[NonSerialized]
		public List<Action<GameObject, int>> OnPlayerCorruptAfflictionMultipleTimesOmenActions = new List<Action<GameObject, int>>();
		[NonSerialized]
		public List<Action<int>> OnPlayerSentinelCorruptAfflictionEnemyMultipleTimesOmenActions = new List<Action<int>>();
		//Omens Variables
		[NonSerialized]
		public bool behenianChakramActive;
		[NonSerialized]
		public Action TaintedKhepreshOmenAction;
		[NonSerialized]
		public Action GoddessCartoucheOmenAction;
		[NonSerialized]
		public Action<int> BoneKhopeshOmenAction;
		[NonSerialized]
		public Action EtherealPlumeOmenAction;
		[NonSerialized]
		public Action<int> SingingUrnOmenAction;
		[NonSerialized]
		public Action<int> SlateOfPlentyOmenAction;
		[NonSerialized]
		public Action HourglassModuleOmenAction;
		[NonSerialized]
		public Action FervorousSundialOmenAction;

		#region  ------PL------
		/// <summary>
		/// Plain read of the public flag; nothing in this class sets it to true.
		/// </summary>
		public bool IsBehenianChakramActive() {
			return behenianChakramActive;
		}
		#endregion  ------PL------

		//Events Methods
		#region  ------PL------
		public void ActivateOnCorruptAfflictionSingleTimeOmens(int corruptAfflictionAmount) {
			for (int i = 0; i < OnPlayerCorruptAfflictionSingleTimeOmenActions.Count; i++) {
				OnPlayerCorruptAfflictionSingleTimeOmenActions[i](corruptAfflictionAmount);
			}
		}
		public void ActivateOnCorruptAfflictionMultipleTimesOmens(GameObject target, int corruptAfflictionAmount) {
			for (int i = 0; i < OnPlayerCorruptAfflictionMultipleTimesOmenActions.Count; i++) {
				OnPlayerCorruptAfflictionMultipleTimesOmenActions[i](target, corruptAfflictionAmount);
			}
		}
		public void ActivateOnCorruptAfflictionEnemyMultipleTimesOmens(int corruptAfflictionAmount) {
			for (int i = 0; i < OnPlayerSentinelCorruptAfflictionEnemyMultipleTimesOmenActions.Count; i++) {
				OnPlayerSentinelCorruptAfflictionEnemyMultipleTimesOmenActions[i](corruptAfflictionAmount);
			}
		}
		/// <summary>
		/// Reports whether the omen is registered. With activateFeedback false it only reports and
		/// does not run the action.
		/// </summary>
		public bool ActivateTaintedKhepreshOmen(bool activateFeedback) {
			if (TaintedKhepreshOmenAction != null) {
				if (activateFeedback) {
					TaintedKhepreshOmenAction();
				}
				return true;
			}
			return false;
		}
		public void ActivateGoddessCartoucheOmen() {
			GoddessCartoucheOmenAction?.Invoke();
		}
		public void ActivateBoneKhopeshOmen(int soulHeatCounter) {
			BoneKhopeshOmenAction?.Invoke(soulHeatCounter);
		}
		public bool IsBoneKhopeshOmenActive() {
			return BoneKhopeshOmenAction != null;
		}
		/// <summary>
		/// Unlike Tainted Khepresh, this always runs the action when one is present before it
		/// returns true.
		/// </summary>
		public bool ActivateEtherealPlumeOmenActiveOmen() {
			if (EtherealPlumeOmenAction != null) {
				EtherealPlumeOmenAction();
				return true;
			}
			return false;
		}
		/// <summary>
		/// True only when the modifier is AFFLICTIONRELIEF and the Ethereal Plume action is set;
		/// the action itself is not run.
		/// </summary>
		public bool IsEtherealPlumeOmenActiveAndAfflictionCorruption(CorruptionPurifyModifierEnum corruptionPurifyModifierEnum) {
			return corruptionPurifyModifierEnum == CorruptionPurifyModifierEnum.AFFLICTIONRELIEF && EtherealPlumeOmenAction != null;
		}
		public void ActivateSingingUrnOmen(int sequenceAmount) {
			SingingUrnOmenAction?.Invoke(sequenceAmount);
		}
		public void ActivateSlateOfPlentyOmen(int exceedPurifyAmount) {
			SlateOfPlentyOmenAction?.Invoke(exceedPurifyAmount);
		}
		/// <summary>
		/// Returns hourglassModuleOmenData.ActionValue cast to int while the Hourglass action is
		/// set, and 0 otherwise, so callers can add the result without checking.
		/// </summary>
		public int IsHourglassModuleOmenActiveGetAdditionalSandsOfTimeChance() {
			if (HourglassModuleOmenAction != null) {
				return (int)hourglassModuleOmenData.ActionValue;
			}
			return 0;
		}
		/// <summary>
		/// Presence check only; ActivateHourglassModuleAction is what runs the delegate.
		/// </summary>
		public bool IsHourglassModuleOmenActive() {
			return HourglassModuleOmenAction != null;
		}
		public void ActivateHourglassModuleAction() {
			HourglassModuleOmenAction?.Invoke();
		}
		/// <summary>
		/// Runs the sundial action and returns true when it is set, and returns false otherwise.
		/// </summary>
		public bool IsFervorousSundialOmenActiveActivateAction() {
			if (FervorousSundialOmenAction != null) {
				FervorousSundialOmenAction?.Invoke();
				return true;
			}
			return false;
		}
		/// <summary>
		/// Presence check that does not run the action.
		/// </summary>
		public bool IsFervorousSundialOmenActive() {
			return FervorousSundialOmenAction != null;
		}
		#endregion  ------PL------
		//Events Methods

		public override void ResetSO() {
			// The serialized hourglassModuleOmenData is not reset, because it is asset data rather
			// than a registration.
			behenianChakramActive = false;
			//Generic Events
			OnPlayerCorruptAfflictionSingleTimeOmenActions.Clear();
			OnPlayerCorruptAfflictionMultipleTimesOmenActions.Clear();
			OnPlayerSentinelCorruptAfflictionEnemyMultipleTimesOmenActions.Clear();
			TaintedKhepreshOmenAction = null;
			GoddessCartoucheOmenAction = null;
			BoneKhopeshOmenAction = null;
			EtherealPlumeOmenAction = null;
			SingingUrnOmenAction = null;
			SlateOfPlentyOmenAction = null;
			HourglassModuleOmenAction = null;
			FervorousSundialOmenAction = null;
		}
	}
}
