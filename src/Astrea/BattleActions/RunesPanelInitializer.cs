/*
 * Builds the player's rune cards. Initialize takes either the given runes or the reset set from
 * the player's current runes, shares the panel's instance list, and spawns a pooled card for each
 * rune that has a battle action. The runeInstances list stays index-aligned with runes and holds
 * null for empty slots. The add, replace, revert and shuffle methods rely on this alignment to
 * reuse, spawn or store cards. Slot 0 is always initialized as the no-condition rune.
 */
using GalreNia;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea.BattleActions
{
    public class RunesPanelInitializer : MonoBehaviour
    {
        [Header("Virtues Using")]
        [SerializeField] private bool virtuesMoreThanOneUsePerTurn = false;
        [Header("Runes Positioning")]
        [SerializeField] private Transform[] runePositions;
        [Header("Components")]
        [SerializeField] private GameObject runeInstancePrefab;
        [SerializeField] private Transform runesHolder;
        [SerializeField] private Image playerAvatar;
        [SerializeField] private RunesPanel runesPanel;
        [Header("Assets")]
        [SerializeField] private PlayerCurrentRunes playerCurrentRunes;
        [SerializeField] private PlayerData playerData;
        [SerializeField] private List<RuneInstance> runeInstances;
        [SerializeField] private Rune[] runes;

        public List<RuneInstance> RuneInstances { get { return runeInstances; } }
        public Rune[] Runes { get { return runes; } }

        public void Initialize(Rune[] newRunes = null)
        {
            if (newRunes == null)
            {
                playerCurrentRunes.OnReset();
                runes = playerCurrentRunes.Runes;
            }
            else
            {
                runes = newRunes;
            }
            // This is the panel's own list object, so changes made here are visible to the panel.
            runeInstances = runesPanel.runeInstances;

            InitializePlayerAvatar();
            runesPanel.Initialize();
            PopulateRuneInstances();
        }

        public void InitializePlayerAvatar()
        {
            if (playerData.CurrentCharacter.AvatarSprite != null)
            {
                playerAvatar.sprite = playerData.CurrentCharacter.AvatarSprite;
            }
        }

        public void PopulateRuneInstances()
        {
            // Entries are appended, so the list must start empty, as it is after
            // StorageRuneInstances. For example, actions at slots 0 and 2 with none at 1 yield
            // [card, null, card].
            for (int i = 0; i < runes.Length; i++)
            {
                runes[i].index = i;

                if (runes[i].BattleAction != null)
                {
                    SpawnActionSlot(i, false);
                    continue;
                }

                runeInstances.Add(null);
            }
        }

        private void SpawnActionSlot(int i, bool replaceNullWithNewRuneInstance)
        {
            GameObject runeObj = ReferenceSingleton<PoolHandler>.Instance.GetObject(runeInstancePrefab.name, runesHolder);
            runeObj.transform.position = runePositions[i].position.ZeroZ();

            RuneInstance runeInstance = runeObj.GetComponent<RuneInstance>();
            runeInstance.Initialize(runes[i], runesPanel, i == 0);

            // Filling an existing slot overwrites its entry, while initial population appends to
            // the list.
            if (replaceNullWithNewRuneInstance)
            {
                runeInstances[i] = runeInstance;
            }
            else
            {
                runeInstances.Add(runeInstance);
            }
        }

        public void InitializeBattle()
        {
            playerCurrentRunes.ResetUsedActiveAndRefreshedRunes();
        }

        public void StorageRuneInstances()
        {
            for (int i = 0; i < runeInstances.Count; i++)
            {
                if (runeInstances[i] != null)
                {
                    ReferenceSingleton<PoolHandler>.Instance.StoreObject(runeInstances[i].gameObject);
                }
            }
            // Cards go back to the pool, and the list is emptied so the next population starts
            // aligned.
            runeInstances.Clear();
        }

        public void OnToggleMultipleUseRune(bool value)
        {
            virtuesMoreThanOneUsePerTurn = value;
        }

        public void AddNewRune(BattleAction battleAction, int actionValue, int newRuneIndex)
        {
            // Always spawns a fresh card at newRuneIndex, overwriting whatever entry that slot
            // holds.
            SetRune(battleAction, actionValue, newRuneIndex);

            SpawnActionSlot(newRuneIndex, true);
        }

        public void ReplaceRuneWithNewRune(BattleAction battleAction, int actionValue, int replaceRuneIndex)
        {
            SetRune(battleAction, actionValue, replaceRuneIndex);

            // Unlike AddNewRune, this reuses, spawns or removes the slot's card depending on the
            // new action.
            ReplaceActionSlotAction(replaceRuneIndex);
        }

        private void SetRune(BattleAction battleAction, int actionValue, int index)
        {
            runes[index].BattleAction = battleAction;
            runes[index].ActionValue = actionValue;
            runes[index].index = index;
        }

        private void ReplaceActionSlotAction(int i)
        {
            // Three cases follow. A rune without an action has its card stored, its slot set to
            // null and its slot sprite disabled. A missing card is spawned. Otherwise the existing
            // card is reinitialized in place.
            RuneInstance oldRuneInstance = runeInstances[i];
            if (runes[i].BattleAction == null)
            {
                if (oldRuneInstance != null)
                {
                    ReferenceSingleton<PoolHandler>.Instance.StoreObject(oldRuneInstance.gameObject);
                    runeInstances[i] = null;
                }
                runesPanel.DisableRuneSlotSprite(i);
                return;
            }

            if (oldRuneInstance == null)
            {
                SpawnActionSlot(i, true);
                return;
            }

            oldRuneInstance.Initialize(runes[i], runesPanel, i == 0);
        }

        public void GoBackToOldRune(Rune rune)
        {
            // Writes the given rune's action and value back into the slot named by its own index.
            SetRune(rune.BattleAction, rune.ActionValue, rune.index);

            ReplaceActionSlotAction(rune.index);
        }

        public void ShuffleVirtues()
        {
            runes.Shuffle(true);

            // After shuffling, every rune takes its new array index and each slot is reconciled
            // with its card.
            for (int i = 0; i < runes.Length; i++)
            {
                runes[i].index = i;
                ReplaceActionSlotAction(i);
            }

            // Four frames is one frame after the reinitialized cards record their positions, three
            // frames after Initialize.
            InvokeAlternatives.InvokeAfterMultipleFrames(this, 4, delegate { runesPanel.OnUpdatePlayerCorruption(); });
        }
    }
}
