using System.Collections.Generic;
using GalreNia.Variables;
using UnityEngine;

namespace Astrea
{
	/// <summary>
	/// Every unit standing in the battle, player side and enemies alike: the hero, the active
	/// sentinels and the active enemies, in that order. Read afresh on each call.
	/// </summary>
	[CreateAssetMenu (fileName = "CurrentActiveUnits", menuName = "Data/Battle/Units/Current Active Units")]
	public class CurrentActiveUnits : ScriptableObject
	{
		[Header("Units")]
		[SerializeField] private GameObjectReference playerGameObjectReference;
		[SerializeField] private CurrentCompanions currentCompanions;
		[SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;

		public List<GameObject> GetCurrentActiveUnits()
		{
			List<GameObject> currentActiveUnits = new List<GameObject>();
			currentActiveUnits.Add(playerGameObjectReference.value);
			currentActiveUnits.AddRange(currentCompanions.ActiveCompanions);
			currentActiveUnits.AddRange(currentCorruptedAnimals.activeCorruptedAnimals);
			return currentActiveUnits;
		}

		/// <summary>
		/// The first unit other than the given one (null: any unit) holding an Electrostatic Field,
		/// or null.
		/// </summary>
		public GameObject IsUnitWithElectrostaticField(GameObject unitToIgnore)
		{
			List<GameObject> units = GetCurrentActiveUnits();
			for (int i = 0; i < units.Count; i++)
			{
				if (units[i] != unitToIgnore && units[i].GetComponent<UnitEffects>().IsElectrostaticField())
				{
					return units[i];
				}
			}
			return null;
		}

		public bool IsAnyTargetWithEffect(Effect effect)
		{
			return TargetWithEffectAmount(effect) > 0;
		}

		/// <summary>
		/// How many units hold the effect.
		/// </summary>
		public int TargetWithEffectAmount(Effect effect)
		{
			int amount = 0;
			List<GameObject> units = GetCurrentActiveUnits();
			for (int i = 0; i < units.Count; i++)
			{
				if (units[i].GetComponent<UnitEffects>().IsEffectActive(effect, false))
				{
					amount++;
				}
			}
			return amount;
		}

		/// <summary>
		/// True only when every unit holds the Indigo Rite effect.
		/// </summary>
		public bool EveryTargetHasIndigoRite(Effect indigoRiteEffect)
		{
			List<GameObject> units = GetCurrentActiveUnits();
			for (int i = 0; i < units.Count; i++)
			{
				if (!units[i].GetComponent<UnitEffects>().IsEffectActive(indigoRiteEffect, false))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// How many units hold a Hypersensitive Aura.
		/// </summary>
		public int IsHypersensitiveAuraEffectActiveGetAmount()
		{
			int amount = 0;
			List<GameObject> units = GetCurrentActiveUnits();
			for (int i = 0; i < units.Count; i++)
			{
				if (units[i].GetComponent<UnitEffects>().IsHypersensitiveAuraEffectActive())
				{
					amount++;
				}
			}
			return amount;
		}
	}
}
