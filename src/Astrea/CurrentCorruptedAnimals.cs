using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
	/// <summary>
	/// The enemies standing in the current battle, and the queries battle code makes about them.
	/// A purified enemy leaves activeCorruptedAnimals when it is defeated.
	/// </summary>
	[CreateAssetMenu (fileName = "CurrentCorruptedAnimals", menuName = "Data/Battle/Corrupted Animals/Current Corrupted Animals")]
	public class CurrentCorruptedAnimals : ScriptableObject
	{
		public List<GameObject> activeCorruptedAnimals = new List<GameObject>();

		/// <summary>
		/// Clears the list only; the enemy objects are left as they are.
		/// </summary>
		public void OnReset()
		{
			activeCorruptedAnimals.Clear();
		}

		public void ClearActiveCorruptedAnimals()
		{
			activeCorruptedAnimals.Clear();
		}

		/// <summary>
		/// Puts away every listed enemy with its skeleton, which lives on its own object. They are
		/// deactivated, not destroyed: Astrea's phase change still animates the stored first phase.
		/// </summary>
		public void StoreAllCorruptedAnimals()
		{
			for (int i = 0; i < activeCorruptedAnimals.Count; i++)
			{
				if (activeCorruptedAnimals[i] != null)
				{
					activeCorruptedAnimals[i].GetComponent<SpriteControl>().SkeletonTransform.gameObject.SetActive(false);
					activeCorruptedAnimals[i].SetActive(false);
				}
			}
			activeCorruptedAnimals.Clear();
		}

		public bool IsAnyEnemyActive()
		{
			// Astrea's balls (infinity corruption) and a defeated Astrea that stays listed while it
			// turns into a ball are not active.
			return activeCorruptedAnimals.Exists(enemy =>
			{
				if (enemy == null) return false;
				CorruptedAnimalCorruptionStats corruptionStats = enemy.GetComponent<CorruptedAnimalCorruptionStats>();
				return !corruptionStats.IsDefeated() && !corruptionStats.InfinityCorruption;
			});
		}

		#region Corruption Source
		/// <summary>
		/// The enemy whose data is the corruption source (the boss), or null when none stands.
		/// </summary>
		public GameObject GetCorruptionSource()
		{
			for (int i = 0; i < activeCorruptedAnimals.Count; i++)
			{
				if (IsCorruptionSource(activeCorruptedAnimals[i]))
				{
					return activeCorruptedAnimals[i];
				}
			}
			return null;
		}

		public List<GameObject> GetCorruptedAnimalsNotCorruptionSource()
		{
			List<GameObject> corruptedAnimals = new List<GameObject>();
			for (int i = 0; i < activeCorruptedAnimals.Count; i++)
			{
				if (!IsCorruptionSource(activeCorruptedAnimals[i]))
				{
					corruptedAnimals.Add(activeCorruptedAnimals[i]);
				}
			}
			return corruptedAnimals;
		}

		private bool IsCorruptionSource(GameObject corruptedAnimal)
		{
			return corruptedAnimal.GetComponent<CorruptedAnimalInitializer>().CorruptedAnimalData.CorruptionSource;
		}
		#endregion

		#region Corruption
		/// <summary>
		/// The first enemy with the least corruption, or null when none stands.
		/// </summary>
		public GameObject GetEnemyWithLowestCorruption()
		{
			return GetEnemyWithLowestCorruption(activeCorruptedAnimals);
		}

		public GameObject GetEnemyWithLowestCorruptionNotCorruptionSource()
		{
			return GetEnemyWithLowestCorruption(GetCorruptedAnimalsNotCorruptionSource());
		}

		private GameObject GetEnemyWithLowestCorruption(List<GameObject> corruptedAnimals)
		{
			GameObject enemyWithLowestCorruption = null;
			float lowestCorruption = float.MaxValue;
			for (int i = 0; i < corruptedAnimals.Count; i++)
			{
				float corruption = corruptedAnimals[i].GetComponent<CorruptionStats>().CurrentCorruption;
				if (corruption < lowestCorruption)
				{
					lowestCorruption = corruption;
					enemyWithLowestCorruption = corruptedAnimals[i];
				}
			}
			return enemyWithLowestCorruption;
		}

		/// <summary>
		/// Every enemy but the given one whose corruption is not infinite.
		/// </summary>
		public List<GameObject> GetEnemiesNotInfinityCorruptionAndNotEffectOwner(GameObject effectOwner)
		{
			List<GameObject> enemies = new List<GameObject>();
			for (int i = 0; i < activeCorruptedAnimals.Count; i++)
			{
				GameObject enemy = activeCorruptedAnimals[i];
				if (enemy != effectOwner && !enemy.GetComponent<CorruptedAnimalCorruptionStats>().InfinityCorruption)
				{
					enemies.Add(enemy);
				}
			}
			return enemies;
		}
		#endregion

		#region Effects
		public bool IsAnyEnemyWithEffect(Effect effect)
		{
			for (int i = 0; i < activeCorruptedAnimals.Count; i++)
			{
				if (activeCorruptedAnimals[i].GetComponent<UnitEffects>().IsEffectActive(effect, false))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// How many enemies hold at least that much Affliction.
		/// </summary>
		public int GetEnemiesWithAtLeastXAfflictionAmount(int afflictionToCompareAmount)
		{
			int amount = 0;
			for (int i = 0; i < activeCorruptedAnimals.Count; i++)
			{
				if (activeCorruptedAnimals[i].GetComponent<UnitEffects>().IsAfflictionActiveGetAmount() >= afflictionToCompareAmount)
				{
					amount++;
				}
			}
			return amount;
		}

		/// <summary>
		/// The first enemy holding Hornet Dust, or null.
		/// </summary>
		public GameObject IsCorruptedAnimalWithHornetDust()
		{
			for (int i = 0; i < activeCorruptedAnimals.Count; i++)
			{
				if (activeCorruptedAnimals[i].GetComponent<UnitEffects>().IsHornetDust())
				{
					return activeCorruptedAnimals[i];
				}
			}
			return null;
		}

		public bool IsCorruptedAnimalWithSilencingAura()
		{
			for (int i = 0; i < activeCorruptedAnimals.Count; i++)
			{
				if (activeCorruptedAnimals[i].GetComponent<CorruptedAnimalEffects>().IsSilencingAuraActive(false))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Every enemy's aura is activated, none skipped once one is found.
		/// </summary>
		public bool IsCorruptedAnimalWithSilencingAuraWithActivation()
		{
			bool activated = false;
			for (int i = 0; i < activeCorruptedAnimals.Count; i++)
			{
				if (activeCorruptedAnimals[i].GetComponent<CorruptedAnimalEffects>().IsSilencingAuraActiveWithActivation())
				{
					activated = true;
				}
			}
			return activated;
		}

		/// <summary>
		/// Shows the aura's feedback on every enemy, other than the corruption source, that holds
		/// it.
		/// </summary>
		public void PlayFeedbackOfCorruptedAnimalWithSilencingAura()
		{
			List<GameObject> corruptedAnimals = GetCorruptedAnimalsNotCorruptionSource();
			for (int i = 0; i < corruptedAnimals.Count; i++)
			{
				CorruptedAnimalEffects corruptedAnimalEffects = corruptedAnimals[i].GetComponent<CorruptedAnimalEffects>();
				if (corruptedAnimalEffects.IsSilencingAuraActive(false))
				{
					corruptedAnimalEffects.IsSilencingAuraActive(true);
				}
			}
		}

		public void IsAnyWithEnemyDeepnessPresenceWithActivation()
		{
			for (int i = 0; i < activeCorruptedAnimals.Count; i++)
			{
				activeCorruptedAnimals[i].GetComponent<CorruptedAnimalEffects>().IsDeepnessPresenceActiveWithActivation();
			}
		}

		public bool IsAphoticInstinctActiveAndWithNoDoom()
		{
			for (int i = 0; i < activeCorruptedAnimals.Count; i++)
			{
				if (activeCorruptedAnimals[i].GetComponent<CorruptedAnimalEffects>().IsAphoticInstinctActiveAndWithNoDoom())
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// The Dusky Conversion amounts of all enemies added together.
		/// </summary>
		public int IsAnyWithEnemyDuskyConversionGetAmount()
		{
			int amount = 0;
			for (int i = 0; i < activeCorruptedAnimals.Count; i++)
			{
				amount += activeCorruptedAnimals[i].GetComponent<CorruptedAnimalEffects>().IsDuskyConversionActive();
			}
			return amount;
		}

		/// <summary>
		/// True when an enemy's Cursed Sands catches the die; the first one that does stops the
		/// search.
		/// </summary>
		public bool IsAnyWithEnemyCursedSandsCheckCursedSands(DiceInstance diceInstance)
		{
			for (int i = 0; i < activeCorruptedAnimals.Count; i++)
			{
				if (activeCorruptedAnimals[i].GetComponent<CorruptedAnimalEffects>().IsEnemyCursedSandsCheckCursedSands(diceInstance))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Every enemy's Dice Gorger is activated; true when any of them held at least one.
		/// </summary>
		public bool IsDiceGorgerActiveWithAtLeastOneAmount()
		{
			bool active = false;
			for (int i = 0; i < activeCorruptedAnimals.Count; i++)
			{
				if (activeCorruptedAnimals[i].GetComponent<CorruptedAnimalEffects>().IsDiceGorgerActiveWithAtLeastOneAmount())
				{
					active = true;
				}
			}
			return active;
		}
		#endregion

		#region Start Of Battle SFX
		public bool IsAnyEnemyWithStartOfBattleSFX()
		{
			for (int i = 0; i < activeCorruptedAnimals.Count; i++)
			{
				if (activeCorruptedAnimals[i].GetComponent<CorruptedAnimalInitializer>().EnemyHasStartOfBattleSFX())
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Only the first enemy with a start-of-battle sound plays it, so sounds never overlap.
		/// </summary>
		public bool IsAnyEnemyWithStartOfBattleSFXPlayIt()
		{
			for (int i = 0; i < activeCorruptedAnimals.Count; i++)
			{
				if (activeCorruptedAnimals[i].GetComponent<CorruptedAnimalInitializer>().EnemyHasStartOfBattleSFXPlayIt())
				{
					return true;
				}
			}
			return false;
		}
		#endregion
	}
}
