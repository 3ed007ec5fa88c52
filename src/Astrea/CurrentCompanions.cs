/*
 * Keeps the player's companions for a run in two forms: runtimeCompanions, the data roster rebuilt
 * by OnResetToStartRunState, and ActiveCompanions and DecayedCompanions, the spawned battle
 * objects. AddCompanion and InsertCompanion never grow the roster beyond two. Several methods pair
 * ActiveCompanions[i] with runtimeCompanions[i], so the lists must stay aligned by slot;
 * EndOfBattleInitialize restores that order from each object's PositioningIndex when some
 * companions decayed. StoreAllCompanions destroys the spawned objects, while OnReset only empties
 * the object lists. The battle queries read each companion's spawned dice and effects.
 */
using System.Collections.Generic;
using GalreNia.Variables;
using NaughtyAttributes;
using UnityEngine;

namespace Astrea
{
	[CreateAssetMenu (fileName = "CurrentCompanions", menuName = "Data/Battle/Companions/Current Companions")]
	public class CurrentCompanions : ScriptableObject
    {
		[Header("Character")]
		[SerializeField] private PlayerData playerData;
		
		/// <summary>
		/// Source of every generated RuntimeCompanion in LoadCompanions and LoadDefaultCompanions,
		/// each requested at level 0.
		/// </summary>
		[Header("Companions List")] 
		[SerializeField] private BattleActions.RecycleAction recycleAction;
		
		/// <summary>
		/// The data roster for the run; each entry is a slot whose index other methods match
		/// against ActiveCompanions.
		/// </summary>
		[Header("Runtime Companions")]
		[SerializeField] [HorizontalLine(2, color: EColor.Black)]
		private List<RuntimeCompanion> runtimeCompanions = new List<RuntimeCompanion>();
		
		[Header("References")]
		[SerializeField] private GameObjectReference companionPanelGameObjectReference;
		/// <summary>
		/// Shown in the inspector only while debugCompanions is set. When that flag is on,
		/// OnResetToStartRunState copies these entries instead of loading saved or default
		/// companions.
		/// </summary>
		[SerializeField] [ShowIf("debugCompanions")]
		private List<RuntimeCompanion> debugCompanionsList = new List<RuntimeCompanion>();
		
		[Header("Companion Reward")]
		[SerializeField] private CompanionReward companionReward;
		
		[Header("Save System")]
		[SerializeField] private SaveSystem saveSystem;
		
		/// <summary>
		/// Spawned companion objects during battle. UpdateCompanionCurrentCorruption and
		/// IsOneCompanionAlreadyOnMaxLevelGetTheOtherCompanion read entry i together with
		/// runtimeCompanions[i].
		/// </summary>
		public List<GameObject> ActiveCompanions = new List<GameObject>();
		/// <summary>
		/// Companion objects that are inactive in the hierarchy; EndOfBattleInitialize moves them
		/// back into ActiveCompanions.
		/// </summary>
		public List<GameObject> DecayedCompanions = new List<GameObject>();

		public List<RuntimeCompanion> RuntimeCompanions => runtimeCompanions;

		[Header("Debug")] 
		[SerializeField] [HorizontalLine(2, color: EColor.Black)]
		private bool verbose;
		[SerializeField] private bool debugCompanions;
		
		[Header("Editor: Build State")]
		[SerializeField] [HorizontalLine(2, color: EColor.Black)] private List<CompanionData> buildCompanions;

		public void OnReset()
		{
			ActiveCompanions.Clear();
			DecayedCompanions.Clear();
		}

		public void OnResetToStartRunState()
		{
			// Cleared first because both branches only append.
			runtimeCompanions.Clear();
			
			if (debugCompanions)
			{
				for (int i = 0; i < debugCompanionsList.Count; i++)
				{
					// The copy constructor gives each debug entry its own effect lists with
					// corruption at zero, so the inspector list is not shared.
					runtimeCompanions.Add(new RuntimeCompanion(debugCompanionsList[i]));
				}
			}
			else
			{
				LoadCompanions();
			}
			GetCompanionRewardLevelAndUpdateCompanionLevelRewardIntReference();
		}

		private void LoadCompanions()
		{
			Character currentCharacter = playerData.CurrentCharacter;
			// Without a saved mod sentinel set for this character's name, the starting companions
			// are random.
			if (!saveSystem.HasModSentinelsSetBattleSaveKey(currentCharacter.CharacterName))
			{
				LoadDefaultCompanions();
			}
			else
			{
				SaveSystem.ModSentinelsSetSave modSetInfo = saveSystem.LoadModSentinelsSetBattle(currentCharacter.CharacterName);
				CharacterCompanions.ModSentinelsSetsInfo modSentinelsSetsInfo = currentCharacter.CharacterCompanions.CustomCompanionsList.Find(a =>  a.PublishedId == modSetInfo.PublishedId);
				// If the saved published id or set id no longer matches an installed set, defaults
				// are used instead. These checks run before any add, so a fallback never mixes
				// with companions from the set.
				if (modSentinelsSetsInfo == null)
				{
					LoadDefaultCompanions();
					return;
				}
				
				CharacterCompanions.SentinelSetInfo sentinelSetInfo = modSentinelsSetsInfo.SentinelSetInfosList.Find(a => a.SetId == modSetInfo.SetId);
				if (sentinelSetInfo == null)
				{
					LoadDefaultCompanions();
					return;
				}
				
				for (int i = 0; i < sentinelSetInfo.Sentinels.Count; i++)
				{
					// Null sentinel slots in the set are skipped.
					if (sentinelSetInfo.Sentinels[i] != null)
					{
						RuntimeCompanion runtimeCompanion = recycleAction.GetRuntimeCompanion(0, sentinelSetInfo.Sentinels[i]);
						runtimeCompanions.Add(runtimeCompanion);
					}
				}

				// Tops up with random companions when the set yields fewer than two, up to
				// StartingCompanionsAmount. With one valid sentinel and an amount of 2, one random
				// companion is added. Only these random companions are reported to
				// NewCompanionAcquired.
				if (runtimeCompanions.Count < 2)
				{
					for (int i = runtimeCompanions.Count; i < playerData.CurrentCharacter.StartingCompanionsAmount; i++)
					{
						RuntimeCompanion runtimeCompanion = recycleAction.GetRuntimeCompanion(0, BattleActions.RandomCompanionEnum.NO_UNKNOWN_DEVICE);
						runtimeCompanions.Add(runtimeCompanion);
						playerData.CurrentCharacter.CharacterAchievement.NewCompanionAcquired(runtimeCompanion.CompanionData);
					}
				}
			}
		}

		private void LoadDefaultCompanions()
		{
			// Adds StartingCompanionsAmount random companions at level 0 using the
			// NO_UNKNOWN_DEVICE option, and reports each one as newly acquired.
			for (int i = 0; i < playerData.CurrentCharacter.StartingCompanionsAmount; i++)
			{
				RuntimeCompanion runtimeCompanion = recycleAction.GetRuntimeCompanion(0, BattleActions.RandomCompanionEnum.NO_UNKNOWN_DEVICE);
				runtimeCompanions.Add(runtimeCompanion);
				playerData.CurrentCharacter.CharacterAchievement.NewCompanionAcquired(runtimeCompanion.CompanionData);
			}
		}

		public void GetCompanionRewardLevelAndUpdateCompanionLevelRewardIntReference()
		{
			companionReward.GetCompanionRewardLevelAndUpdateCompanionLevelRewardIntReference(false);
		}
		
		public void EndOfBattleInitialize()
		{
			// Null entries are logged and pruned before the counts below are compared.
			if (ActiveCompanions.Contains(null))
			{
				Debug.Log("-------------CURRENT COMPANIONS END OF BATTLE INITIALIZE: Active Companions with null reference when it shouldnt----------------");
				ActiveCompanions.RemoveNullObjects();
			}
			if (DecayedCompanions.Contains(null))
			{
				Debug.Log("-------------CURRENT COMPANIONS END OF BATTLE INITIALIZE: Decayed Companions with null reference when it shouldnt----------------");
				DecayedCompanions.RemoveNullObjects();
			}

			// A working copy, because ActiveCompanions is cleared and refilled below while this
			// copy is read.
			List<GameObject> activeCompanions = ActiveCompanions.Duplicate();
			int companionsAmount = runtimeCompanions.Count;
			
			// Fewer objects than roster entries means references were lost. Both lists are then
			// rebuilt from the companion panel's holders, where an inactive companion object
			// counts as decayed. The second holder is read only when the roster has exactly two
			// companions.
			if(ActiveCompanions.Count + DecayedCompanions.Count < companionsAmount)
			{
				Debug.Log("-------------CURRENT COMPANIONS END OF BATTLE INITIALIZE: Companion Amount not right, lost reference on Active or Decayed Companions List. Searching for references----------------");
				activeCompanions.Clear();
				DecayedCompanions.Clear();
				ActiveCompanions.Clear();

				CompanionPanel companionPanel = companionPanelGameObjectReference.value.GetComponent<CompanionPanel>();
				
				// Passing true includes inactive children, so a decayed, inactive companion is
				// still found.
				GameObject firstCompanion = companionPanel.CompanionHolders.First().GetComponentInChildren<CompanionInitializer>(true).gameObject;
				if(firstCompanion.activeInHierarchy)
					activeCompanions.Add(firstCompanion);
				else
				{
					DecayedCompanions.Add(firstCompanion);
				}

				if (runtimeCompanions.Count == 2)
				{
					GameObject secondCompanion = companionPanel.CompanionHolders[1].GetComponentInChildren<CompanionInitializer>(true).gameObject;
					if(secondCompanion.activeInHierarchy)
						activeCompanions.Add(secondCompanion);
					else
					{
						DecayedCompanions.Add(secondCompanion);
					}
				}
			}

			// Decayed companions go back into play. ActiveCompanions becomes companionsAmount
			// nulls, and every object, active or decayed, is written at its PositioningIndex.
			// Example: with two companions where slot 0 decayed and slot 1 stayed active, the
			// result is [decayed object, active object].
			if (DecayedCompanions.Count > 0)
			{
				ActiveCompanions.Clear();
				for (int i = 0; i < companionsAmount; i++)
				{
					ActiveCompanions.Add(null);
				}

				for (int i = 0; i < activeCompanions.Count; i++)
				{
					// No includeInactive flag is needed because these objects are active; the
					// decayed ones below need true.
					CompanionInitializer companionInitializer = activeCompanions[i].GetComponentInChildren<CompanionInitializer>();
					ActiveCompanions[companionInitializer.PositioningIndex] = activeCompanions[i];
					companionInitializer.EndOfBattleInitialize();
				}

				for (int i = 0; i < DecayedCompanions.Count; i++)
				{
					CompanionInitializer companionInitializer = DecayedCompanions[i].GetComponentInChildren<CompanionInitializer>(true);
					ActiveCompanions[companionInitializer.PositioningIndex] = DecayedCompanions[i];
					companionInitializer.EndOfBattleInitialize();
				}
				
				DecayedCompanions.Clear();
			}
			else
			{
				// With no decayed companions, the copy replaces ActiveCompanions in its existing
				// order and each companion is reinitialized.
				ActiveCompanions = activeCompanions.Duplicate();

				for (int i = 0; i < ActiveCompanions.Count; i++)
				{
					ActiveCompanions[i].GetComponentInChildren<CompanionInitializer>().EndOfBattleInitialize();
				}
			}
		}
		
		public void StoreAllCompanions()
		{
			for (int i = 0; i < ActiveCompanions.Count; i++)
			{
				if (ActiveCompanions[i] != null)
				{
					// The skeleton object is destroyed explicitly as well as the companion; Unity
					// carries out both destructions at the end of the frame.
					Destroy(ActiveCompanions[i].GetComponent<SpriteControl>().SkeletonTransform.gameObject);
					Destroy(ActiveCompanions[i]);
				}
			}
			// Both lists are emptied after their loops, so no destroyed references remain in them.
			ActiveCompanions.Clear();

			for (int i = 0; i < DecayedCompanions.Count; i++)
			{
				if (DecayedCompanions[i] != null)
				{
					Destroy(DecayedCompanions[i].GetComponent<SpriteControl>().SkeletonTransform.gameObject);
					Destroy(DecayedCompanions[i]);
				}
			}
			DecayedCompanions.Clear();
		}
		
		public bool IsAnyMustUseDice()
		{
			// Returns true when any active companion has a spawned, enabled die whose action has a
			// mandatory interaction. The boost die is checked only when the companion is boosted
			// and its basic die is spawned. Every entry must be non-null.
			for (int i = 0; i < ActiveCompanions.Count; i++)
			{
				CompanionAbility companionAbility = ActiveCompanions[i].GetComponent<CompanionAbility>();
				
				if (companionAbility.BasicDiceSpawned)
				{
					DiceInstance diceInstance = companionAbility.BasicDiceInstance;

					if (CheckIfCompanionDiceContainsInteractions(diceInstance) && diceInstance.ActionEnabled)
					{
						DebugExtensions.DebugLogIfVerbose("Companion has at least 1 must use action", verbose);
						return true;
					}

					if (companionAbility.IsBoosted && companionAbility.BoostDiceSpawned)
					{
						DiceInstance boostDiceInstance = companionAbility.BoostDiceInstance;
						if (CheckIfCompanionDiceContainsInteractions(boostDiceInstance) && boostDiceInstance.ActionEnabled)
						{
							DebugExtensions.DebugLogIfVerbose("Companion has at least 1 must use action", verbose);
							return true;
						}
					}
				}
			}
			DebugExtensions.DebugLogIfVerbose("Companion has no must use action", verbose);
			return false;
		}

		public bool IsAnyPlayableNonMustUseActions()
		{
			// Mirrors IsAnyMustUseDice for dice without a mandatory interaction; such a die must
			// also pass CheckConditionToBeCasted as a companion action.
			for (int i = 0; i < ActiveCompanions.Count; i++)
			{
				CompanionAbility companionAbility = ActiveCompanions[i].GetComponent<CompanionAbility>();
				if (companionAbility.BasicDiceSpawned)
				{
					DiceInstance diceInstance = companionAbility.BasicDiceInstance;

					if (!CheckIfCompanionDiceContainsInteractions(diceInstance) && diceInstance.ActionEnabled)
					{
						if(diceInstance.ActionFace.BattleAction.CheckConditionToBeCasted(false, DiceOwnerEnum.COMPANION))
						{
							DebugExtensions.DebugLogIfVerbose("Companion has at least 1 Playable Non Must Use use action", verbose);
							return true;
						}
					}

					if (companionAbility.IsBoosted && companionAbility.BoostDiceSpawned)
					{
						DiceInstance boostDiceInstance = companionAbility.BoostDiceInstance;
						if (!CheckIfCompanionDiceContainsInteractions(boostDiceInstance) && boostDiceInstance.ActionEnabled)
						{
							if(boostDiceInstance.ActionFace.BattleAction.CheckConditionToBeCasted(false, DiceOwnerEnum.COMPANION))
							{
								DebugExtensions.DebugLogIfVerbose("Companion has at least 1 Playable Non Must Use use action", verbose);
								return true;
							}
						}
					}
				}
			}
			DebugExtensions.DebugLogIfVerbose("Companion has no Playable Non Must Use action", verbose);
			return false;
		}

		private bool CheckIfCompanionDiceContainsInteractions(DiceInstance diceInstance)
		{
			// A die counts as must-use when its face's base action data reports a mandatory
			// interaction.
			return diceInstance.ActionFace.BattleAction.BaseBattleActionData.HasMandatoryBattleActionInteractionEnum();
		}

		public bool PlayerHasCompanion(CompanionData companionData)
		{
			for (int i = 0; i < runtimeCompanions.Count; i++)
			{
				// Matches by companion asset rather than by RuntimeCompanion instance.
				if (runtimeCompanions[i].CompanionData == companionData)
				{
					return true;
				}
			}
			return false;
		}
		
		public int GetCompanionIndex(RuntimeCompanion runtimeCompanion)
		{
			for (int i = 0; i < runtimeCompanions.Count; i++)
			{
				if (runtimeCompanions[i] == runtimeCompanion)
				{
					return i;
				}
			}
			// Returns -1 when the instance is not in the roster.
			return -1;
		}

		public int RemoveCompanion(RuntimeCompanion runtimeCompanion)
		{
			int index = -1;
			// Returns the index the entry had, or -1 when it is absent.
			for (int i = 0; i < runtimeCompanions.Count; i++)
			{
				if (runtimeCompanions[i] == runtimeCompanion)
				{
					index = i;
					runtimeCompanions.RemoveAt(i);
				}
			}
			return index;
		}
		
		public void UpdateCompanionCurrentCorruption()
		{
			// Expects a spawned object in ActiveCompanions at each roster index. The (int) cast
			// drops any fraction, so 3.7 becomes 3.
			for (int i = 0; i < runtimeCompanions.Count; i++)
			{
				runtimeCompanions[i].SetCurrentCorruption((int)ActiveCompanions[i].GetComponent<CompanionCorruptionStats>().CurrentCorruption);
			}
		}

		public GameObject GetOtherCompanion(GameObject companion)
		{
			// Returns the first entry that is not the given object, or null when there is none,
			// for example when the list is empty or holds only that object.
			for (int i = 0; i < ActiveCompanions.Count; i++)
			{
				if (ActiveCompanions[i] != companion)
				{
					return ActiveCompanions[i];
				}
			}

			return null;
		}
		
		public int IsCompanionsWithAfflictionGetAmount()
		{
			int amount = 0;
			for (int i = 0; i < ActiveCompanions.Count; i++)
			{
				// Sums the amounts rather than counting companions: two afflictions on one
				// companion and one on the other give 3.
				amount += ActiveCompanions[i].GetComponent<UnitEffects>().IsAfflictionActiveGetAmount();
			}
			return amount;
		}
		
		public int IsCompanionsWithEffectGetAmount(Effect effect)
		{
			int amount = 0;
			for (int i = 0; i < ActiveCompanions.Count; i++)
			{
				// The same sum for a single effect, with false passed to IsEffectActiveGetAmount.
				amount +=  ActiveCompanions[i].GetComponent<UnitEffects>().IsEffectActiveGetAmount(effect, false);
			}
			return amount;
		}

		public bool IsAllCompanionsOnMaxLevelAndHasTwoCompanions()
		{
			if (runtimeCompanions.Count < 2)
			{
				return false;
			}
			
			for (int i = 0; i < runtimeCompanions.Count; i++)
			{
				// Level 4 is treated as the maximum here and in
				// IsOneCompanionAlreadyOnMaxLevelGetTheOtherCompanion, and a single companion
				// never qualifies.
				if (runtimeCompanions[i].CompanionLevel < 4)
				{
					return false;
				}
			}

			return true;
		}
		
		public GameObject IsOneCompanionAlreadyOnMaxLevelGetTheOtherCompanion()
		{
			List<GameObject> companions = ActiveCompanions.Duplicate();
			// Walks backwards so that removing an index does not shift entries not yet visited.
			// Levels [4, 2] remove slot 0 and return the slot 1 object; [4, 4] or [2, 2] leave
			// zero or two entries and return null.
			for (int i = runtimeCompanions.Count - 1; i >= 0; i--)
			{
				if (runtimeCompanions[i].CompanionLevel == 4)
				{
					companions.RemoveAt(i);
				}
			}

			if (companions.Count == 1)
			{
				return companions.First();
			}
			return null;
		}
		
		public void StoreCompanionsDice()
		{
			for (int i = 0; i < ActiveCompanions.Count; i++)
			{
				ActiveCompanions[i].GetComponent<UnitsDiceActivation>().StoreDice();
			}
		}

		public void AddCompanion(RuntimeCompanion runtimeCompanion)
		{
			// The roster holds at most two companions. Below that the new one is appended;
			// otherwise it replaces the last, so [A, B] plus C gives [A, C].
			if (runtimeCompanions.Count < 2)
			{
				runtimeCompanions.Add(runtimeCompanion);
			}
			else
			{
				runtimeCompanions[runtimeCompanions.Count - 1] = runtimeCompanion;
			}
		}
		
		public void InsertCompanion(RuntimeCompanion runtimeCompanion, int positionIndex)
		{
			// Below two, positionIndex must lie within 0..Count for Insert. At two, the companion
			// overwrites that slot, so index 0 on [A, B] with C gives [C, B].
			if (runtimeCompanions.Count < 2)
			{
				runtimeCompanions.Insert(positionIndex, runtimeCompanion);
			}
			else
			{
				runtimeCompanions[positionIndex] = runtimeCompanion;
			}
		}

		public int GetCompanionsWithAtLeastXAfflictionAmount(int afflictionToCompareAmount)
		{
			int amount = 0;
			// Counts companions, not afflictions: a threshold of 2 with amounts [3, 1] gives 1,
			// and a threshold of 0 or less counts every companion.
			for (int i = 0; i < ActiveCompanions.Count; i++)
			{
				if (ActiveCompanions[i].GetComponent<UnitEffects>().IsAfflictionActiveGetAmount() >= afflictionToCompareAmount)
				{
					amount++;
				}
			}
			return amount;
		}
	}

	/// <summary>
	/// Run state of one companion: its asset, its level, base effects taken from that level, and
	/// extra effects added during the run.
	/// </summary>
	[System.Serializable]
	public class RuntimeCompanion
	{
		public CompanionData CompanionData;
		public int CompanionLevel;
		public List<StartingEffect> StartingEffects = new List<StartingEffect>();
		public List<StartingEffect> StartingEffectsAdded = new List<StartingEffect>();

		public int CurrentCorruption;

		/// <summary>
		/// Copies the level and both effect lists but resets CurrentCorruption to zero.
		/// </summary>
		public RuntimeCompanion(RuntimeCompanion runtimeCompanion)
		{
			CompanionData = runtimeCompanion.CompanionData;
			CompanionLevel = runtimeCompanion.CompanionLevel;
			CurrentCorruption = 0;
			StartingEffects = runtimeCompanion.StartingEffects.Duplicate();
			StartingEffectsAdded = runtimeCompanion.StartingEffectsAdded.Duplicate();
		}
		
		public RuntimeCompanion(CompanionData companionData, int companionLevel)
		{
			CompanionData = companionData;
			CompanionLevel = companionLevel;
			CurrentCorruption = 0;
			// companionLevel indexes GetCompanionLevels(), so it must be a valid index there; a
			// fresh companion starts with no added effects.
			StartingEffects = companionData.GetCompanionLevels()[companionLevel].StartingEffects.DuplicateAsList();
			StartingEffectsAdded = new List<StartingEffect>();
		}

		public RuntimeCompanion(CompanionData companionData, int companionLevel, 
			List<StartingEffect> startingEffects, List<StartingEffect> startingEffectsAdded)
		{
			CompanionData = companionData;
			CompanionLevel = companionLevel;
			CurrentCorruption = 0;
			StartingEffects = startingEffects.Duplicate();
			StartingEffectsAdded = startingEffectsAdded.Duplicate();
		}

		public void SetCompanionData(CompanionData companionData)
		{
			this.CompanionData = companionData;
		}

		public void SetCompanionLevel(int companionLevel)
		{
			this.CompanionLevel = companionLevel;
		}
		
		public void SetCurrentCorruption(int currentCorruption)
		{
			CurrentCorruption = currentCorruption;
		}

		public void AddStartingEffect(StartingEffect startingEffect)
		{
			StartingEffectsAdded.Add(startingEffect);
		}

		public List<StartingEffect> GetStartingEffects(int level)
		{
			return CompanionData.GetCompanionLevels()[level].StartingEffects.DuplicateAsList();
		}

		public List<StartingEffect> GetCombinedEffects()
		{
			// Base effects are copied into new StartingEffect objects first, so raising amounts
			// below leaves StartingEffects unchanged. Each added effect then raises the entry with
			// the same Effect, or is appended when no entry matches. Example: base [Shield 2] with
			// added [Shield 1, Poison 3] gives [Shield 3, Poison 3].
			List<StartingEffect> combinedEffects = new List<StartingEffect>();

			foreach (StartingEffect lStartingEffect in StartingEffects)
			{
				combinedEffects.Add(new StartingEffect(lStartingEffect.Effect, lStartingEffect.EffectAmount));
			}

			foreach (StartingEffect lCompanionDataEffect in StartingEffectsAdded)
			{
				bool foundSameEffect = false;
				foreach (StartingEffect lCombinedEffect in combinedEffects)
				{
					if (lCompanionDataEffect.Effect == lCombinedEffect.Effect)
					{
						lCombinedEffect.IncreaseEffectAmount(lCompanionDataEffect.EffectAmount);
						foundSameEffect = true;
					}
				}

				if (!foundSameEffect)
				{
					combinedEffects.Add(new StartingEffect(lCompanionDataEffect.Effect, lCompanionDataEffect.EffectAmount));
				}
			}

			return combinedEffects;
		}
		
		public void UpdateStartingEffectsCompanionUpgraded(int newLevel)
		{
			// Only the base effects follow the new level; the effects in StartingEffectsAdded are
			// kept.
			StartingEffects = GetStartingEffects(newLevel);
		}
	}

	[System.Serializable]
	public class RuntimeCompanionSaveList
	{
		public List<RuntimeCompanionSave> RuntimeCompanions = new List<RuntimeCompanionSave>();
	}

	[System.Serializable]
	public class RuntimeCompanionSave
	{
		/// <summary>
		/// Refers to the companion asset by name, with its effects stored as name and amount pairs.
		/// </summary>
		public string CompanionDataName;
		public int CompanionLevel;
		public List<StartingEffectSave> StartingEffectSaves = new List<StartingEffectSave>();
		public int CurrentCorruption;
	}

	[System.Serializable]
	public class StartingEffectSave
	{
		public string EffectName;
		public int EffectAmount;
	}
}
