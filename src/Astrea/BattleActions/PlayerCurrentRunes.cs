/*
 * Holds the player's rune set for a battle and three index lists (used, active and refreshed) that
 * RunesPanel and the methods here read and rewrite as corruption changes. OnReset clears the lists
 * and reloads the runes, either from a saved mod virtue set or from the character's defaults, and
 * then clears the Codex of Burden and Fallen Star flags. The query methods scan Runes by index
 * against those lists. The disable and reactivate methods rewrite the lists, raise the corruption
 * update event and play the virtue SFX.
 */
using NaughtyAttributes;
using System;
using System.Collections.Generic;
using UnityEngine;
using GalreNia.Events;
using FMODUnity;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "PlayerCurrentRunes", menuName = "Data/Battle/Runes/Player Current Runes")]
    public class PlayerCurrentRunes : ScriptableObject
    {
        [Header("Character")]
        [SerializeField] private PlayerData playerData;
        [Header("Events")]
        [SerializeField] private VoidEvent OnUpdatePlayerCorruption;
        [Header("Omens")]
        [SerializeField] private CodexOfBurdensOmenData codexOfBurdensOmenData;
        [Header("SFX")]
        [SerializeField] private EventReference virtueActivatingDeactivatingSFX;
        [Header("Save System")]
        [SerializeField] private SaveSystem saveSystem;
        [Header("Debug")]
        [SerializeField] private bool verbose;
    
        /// <summary>
        /// The three lists below store positions in this array; it stays empty until SetRunes fills
        /// it.
        /// </summary>
        public Rune[] Runes = new Rune[0];
        public List<int> usedRuneIndexes = new List<int>();
        public List<int> activeRuneIndexes = new List<int>();
        public List<int> refreshedRuneIndexes = new List<int>();

        /// <summary>
        /// Written by RunesPanel each time the gauge updates; IsAnyActionUnused treats it as how
        /// many leading rune indexes are in reach. NonSerialized, so it is not stored in the asset.
        /// </summary>
        [NonSerialized] public float currentPlayerCorruption;
        /// <summary>
        /// Supplied through SetCodexOfBurdenOmenAction, run by ActivateCodexOfBurdenOmen and
        /// cleared by OnReset.
        /// </summary>
        [NonSerialized] private Action codexOfBurdenAction;
        [NonSerialized] private bool playerHaveCodexOfBurden;
        [NonSerialized] private bool playerHaveFallenStar;
        private Character currentCharacter => playerData.CurrentCharacter;
        public bool PlayerHaveFallenStar => playerHaveFallenStar;
    
        public void SetPlayerHaveFallenStar(bool value)
        {
            playerHaveFallenStar = value;
        }

        /// <summary>
        /// Unlike OnResetToStartRunState, this also reloads Runes and clears both omen flags.
        /// </summary>
        public void OnReset()
        {
            ResetUsedActiveAndRefreshedRunes();
            LoadRunes();
            ResetCodexOfBurden();
            playerHaveFallenStar = false;
        }

        /// <summary>
        /// Falls back to the character's DefaultRunes in three cases: there is no saved mod virtue
        /// set for this character name, no custom entry has the saved PublishedId, or that entry
        /// has no set with the saved SetId.
        /// </summary>
        private void LoadRunes()
        {
            if (!saveSystem.HasModVirtuesSetBattleSaveKey(currentCharacter.CharacterName))
            {
                SetRunes(currentCharacter.CharacterRunes.DefaultRunes);
                return;
            }

            SaveSystem.ModVirtuesSetSave modVirtuesSetInfo = saveSystem.LoadModVirtuesSetBattle(currentCharacter.CharacterName);

            CharacterRunes.ModVirtueInfo modVirtueInfo = currentCharacter.CharacterRunes.CustomRunesList.Find(a => a.PublishedId == modVirtuesSetInfo.PublishedId);

            if (modVirtueInfo == null)
            {
                SetRunes(currentCharacter.CharacterRunes.DefaultRunes);
                return;
            }


            CharacterRunes.VirtueSetInfo virtueSetInfo = modVirtueInfo.VirtuesSetInfosList.Find(a => a.SetId == modVirtuesSetInfo.SetId);

            if (virtueSetInfo == null)
            {
                SetRunes(currentCharacter.CharacterRunes.DefaultRunes);
                return;
            }

            SetRunes(virtueSetInfo.Runes);
        }

        /// <summary>
        /// Rebuilds Runes as new Rune objects from each source's face name, action value, battle
        /// action and index, with null as the last argument, so this array is not the caller's
        /// array. An empty input leaves Runes empty.
        /// </summary>
        public void SetRunes(Rune[] runesToSet)
        {
            Runes = new Rune[runesToSet.Length];

            for (int i = 0; i < runesToSet.Length; i++)
            {
                Rune rune = runesToSet[i];
                Runes[i] = new Rune(rune.FaceName, rune.ActionValue, rune.BattleAction, rune.index, null);
            }
        }

        /// <summary>
        /// Clears only the index lists; Runes and both omen flags are kept.
        /// </summary>
        public void OnResetToStartRunState()
        {
            ResetUsedActiveAndRefreshedRunes();
        }

        public void ResetUsedActiveAndRefreshedRunes()
        {
            usedRuneIndexes.Clear();
            activeRuneIndexes.Clear();
            refreshedRuneIndexes.Clear();
        }

        public void SetCodexOfBurdenOmenAction(bool value, Action codexOfBurdenAction)
        {
            this.codexOfBurdenAction = codexOfBurdenAction;
            playerHaveCodexOfBurden = value;
        }

        private void ResetCodexOfBurden()
        {
            codexOfBurdenAction = null;
            playerHaveCodexOfBurden = false;
        }

        /// <summary>
        /// Returns the character's defaults, not the loaded Runes, so a custom set chosen by
        /// LoadRunes does not show here.
        /// </summary>
        public Rune[] GetCurrentCharacterRunes()
        {
            return currentCharacter.CharacterRunes.DefaultRunes;
        }

        /// <summary>
        /// True when some rune that has an action and is in reach of the corruption value is not
        /// yet in usedRuneIndexes.
        /// </summary>
        [Button()]
        public bool IsAnyActionUnused()
        {
            for (int i = 0; i < Runes.Length; i++)
            {
                if (Runes[i].BattleAction != null)
                {
                    // With corruption 3, indexes 0, 1 and 2 are checked and index 3 ends the scan.
                    // Runes without an action are skipped before this test, so they never end it.
                    if (i > currentPlayerCorruption - 1)
                        break;
                    if (!usedRuneIndexes.Contains(i))
                    {
                        DebugExtensions.DebugLogIfVerbose("Player Corruption Action has at least 1 unused action\n" + Runes[i].BattleAction.name + " " + Runes[i].ActionValue, verbose);
                        return true;
                    }
                }
            }
            DebugExtensions.DebugLogIfVerbose("All player corruption action used", verbose);
            return false;
        }

        /// <summary>
        /// A must-use action is one whose data reports a mandatory interaction. This scan ignores
        /// corruption and counts only runes that are active and not used.
        /// </summary>
        [Button()]
        public bool IsAnyMustUseAction()
        {
            for (int i = 0; i < Runes.Length; i++)
            {
                if(Runes[i].BattleAction != null)
                {
                    if (activeRuneIndexes.Contains(i) && !usedRuneIndexes.Contains(i) && CheckIfRuneContainsInteractions(Runes[i]))
                    {
                        DebugExtensions.DebugLogIfVerbose("RUNES: activeRuneIndexes.Contains(i): " + activeRuneIndexes.Contains(i) + ", !usedRuneIndexes.Contains(i): " + (!usedRuneIndexes.Contains(i)), verbose);
                        DebugExtensions.DebugLogIfVerbose("RUNES: Rune has at least 1 must use action with name " + Runes[i].BattleAction.name + " and index " + i, verbose);
                        return true;
                    }
                }
            }

            DebugExtensions.DebugLogIfVerbose("RUNES: Rune has no must use action", verbose);
            return false;
        }

        /// <summary>
        /// Counterpart of IsAnyMustUseAction for runes without a mandatory interaction, with the
        /// added rule that the action's own cast condition must pass for the player.
        /// </summary>
        public bool IsAnyPlayableNonMustUseActions()
        {
            for (int i = 0; i < Runes.Length; i++)
            {
                if (Runes[i].BattleAction != null)
                {
                    if (activeRuneIndexes.Contains(i) && !usedRuneIndexes.Contains(i) && !CheckIfRuneContainsInteractions(Runes[i]) && Runes[i].BattleAction.CheckConditionToBeCasted(false, DiceOwnerEnum.PLAYER))
                    {
                        DebugExtensions.DebugLogIfVerbose("RUNES: Rune has at least 1 Playable Non Must Use action with name " + Runes[i].BattleAction.name + " and index " + i, verbose);
                        return true;
                    }
                }
            }
            DebugExtensions.DebugLogIfVerbose("RUNES: Rune has no Playable Non Must Use action", verbose);
            return false;
        }

        private bool CheckIfRuneContainsInteractions(Rune rune)
        {
            return rune.BattleAction.BaseBattleActionData.HasMandatoryBattleActionInteractionEnum();
        }

        /// <summary>
        /// Every index ends up in exactly one list: active if it was refreshed and the player lacks
        /// Fallen Star, otherwise used. For example, refreshed {0,2} over four runes gives active
        /// {0,2} and used {1,3}; with Fallen Star, all four are used.
        /// </summary>
        public void DisableAllRunes()
        {
            usedRuneIndexes.Clear();
            activeRuneIndexes.Clear();
            for (int i = 0; i < Runes.Length; i++)
            {
                if (!playerHaveFallenStar && refreshedRuneIndexes.Contains(i))
                {
                    activeRuneIndexes.Add(i);
                }
                else
                {
                    usedRuneIndexes.Add(i);
                }
            }
            OnUpdatePlayerCorruption.Raise();
            ReferenceSingleton<SFXHandler>.Instance.PlaySFX(virtueActivatingDeactivatingSFX);
        }

        /// <summary>
        /// With Fallen Star this does nothing, not even the event or the sound. Otherwise it frees
        /// all used runes and leaves activeRuneIndexes as they are.
        /// </summary>
        public void SilencingAuraRemovedActivateRunes()
        {
            if (playerHaveFallenStar)
                return;

            usedRuneIndexes.Clear();
            OnUpdatePlayerCorruption.Raise();
            ReferenceSingleton<SFXHandler>.Instance.PlaySFX(virtueActivatingDeactivatingSFX);
        }

        /// <summary>
        /// Runs the stored callback only when the omen is held and its data is not yet marked used;
        /// Fallen Star blocks it entirely.
        /// </summary>
        public void ActivateCodexOfBurdenOmen()
        {
            if (playerHaveFallenStar)
                return;

            if (playerHaveCodexOfBurden && !codexOfBurdensOmenData.AlreadyUsed)
            {
                codexOfBurdenAction();
            }
        }

        /// <summary>
        /// True only once the omen is held and already used; RunesPanel.UpdateRunes reads this to
        /// stop freeing used runes.
        /// </summary>
        public bool CheckCodexOfBurdenOmen()
        {
            return playerHaveCodexOfBurden && codexOfBurdensOmenData.AlreadyUsed;
        }
    }
}
