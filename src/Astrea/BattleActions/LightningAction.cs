/*
 * Holds the per-hit amount, the delay between hits and the optional Austra safe-critical omen that
 * the corrupted and purified lightning actions share.
 */
using UnityEngine;
using NaughtyAttributes;
using GalreNia.Variables;

namespace Astrea.BattleActions
{
	public class LightningAction : BattleAction
	{
		[Header("X Time Specifics")]
		[SerializeField] protected bool enableVariableCorruptPurifyAmount;
		[SerializeField, HideIf("enableVariableCorruptPurifyAmount")] private int baseCorruptPurifyAmount;
		/// <summary>
		/// Not stored in the asset; added to the base amount at runtime, so base 2 with modifier 1
		/// gives 3 per hit.
		/// </summary>
		[System.NonSerialized] public int CorruptPurifyAmountModifier;
		[SerializeField, HideIf("overrideDelayBetweenCorruptPurifyFloatReference")] protected FloatReference delayBetweenCorruptPurifyFloatReference;
		[SerializeField] private bool overrideDelayBetweenCorruptPurifyFloatReference = false;
		[SerializeField, ShowIf("overrideDelayBetweenCorruptPurifyFloatReference")] private float delayBetweenCorruptPurify;

		[SerializeField] protected bool austra = false;
		[SerializeField, ShowIf("austra")] protected AustraOmensHandler austraOmensHandler;

		public int CorruptPurifyAmountWithModifier { get => baseCorruptPurifyAmount + CorruptPurifyAmountModifier; }
		/// <summary>
		/// Reads the FloatReference unless the override flag is set, in which case the inline delay
		/// is used.
		/// </summary>
		public float DelayBetweenCorruptPurify
		{
			get
			{
				if (overrideDelayBetweenCorruptPurifyFloatReference == false) return delayBetweenCorruptPurifyFloatReference.Value;
				else return delayBetweenCorruptPurify;
			}
		}

		protected void ActivateSafeCriticalOmen(GameObject source)
		{
			if (austra && BattleHandler.Instance.IsSourcePlayer(source))
			{
				austraOmensHandler.ActivateSafeCriticalOmen();
			}
		}

		/// <summary>
		/// Unlike activation, deactivation does not check the source.
		/// </summary>
		protected void DeactivateSafeCriticalOmen()
		{
			if (austra)
			{
				austraOmensHandler.DeactivateSafeCriticalOmen();
			}
		}
	}
}
