/*
 * Editor-filled pool of candidate runes per character and slot, plus the routine that deals the
 * player a random rune set. The button reads a CSV through the base reader, empties every slot's
 * rune list, and files each row that has a slot cell under that row's character and slot indexes.
 * SetupVirtues picks a random count of extra slots and always adds slot 0 and one of slots 5 or 6.
 * For each chosen slot it draws a rune from the player character's pool merged with the "Any"
 * pool, then hands the seven-slot array to the player's current runes.
 */
using Astrea.BattleActions;
using DG.DemiLib;
using NaughtyAttributes;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea.RunModifiers
{
    /// <summary>
    /// Runic pool, responsible for populating all RandomVirtueRunic in a seeded way.
    /// Depends on the a CSV for Populating the runic pools.
    /// The given CSV must have columns of:
    /// 1- Character assigned;
    /// 2- Index for the Pool that is seeded on GameSeed;
    /// 3- BattleAction, the name of the scriptable object that must exist given the selected language of scriptable objects;
    /// 4- Unlocked value is for any amount of active virtue, 0 active virtues is unlocked, 1 active virtues is unlocked, up to 6 is unlocked.
    /// </summary>
    [CreateAssetMenu(fileName = "RandomVirtuesPool", menuName = "Data/RandomVirtuesPool", order = 0)]
    public class RandomVirtuesPool : CSVReaderAdvanced
    {
        [Header("Variables")]
        [SerializeField] private IntRange amountOfSlotsToAddVirtueRange;

        [Header("Assets")]
        [SerializeField] private BattleActionsList battleActionsList = null;
        [SerializeField] private PlayerData playerData = null;
        [SerializeField] private PlayerCurrentRunes playerCurrentRunes = null;
        [Header("List")]
        [SerializeField] private RandomVirtuesPoolCharacter[] randomVirtuesPoolCharacter;
        public RandomVirtuesPoolCharacter[] RandomVirtuesPoolCharacter=>randomVirtuesPoolCharacter;

        [Button]
        private void PopulateRandomVirtuesPoolCharacter()
        {
            // ProcessValues below overrides the base reader's handling of the parsed grid.
            ProcessFile_Editor();
        }

        protected override void ProcessValues(string[,] input)
        {
            base.ProcessValues(input);

            // Each slot's list is emptied before import, so running it again replaces runes
            // instead of duplicating them; the slots and their indexes stay.
            randomVirtuesPoolCharacter.InteractThroughItems(item =>
            {
                item.DailyRunVirtuesPoolSlotIndexes.InteractThroughItems(item2 =>
                {
                    item2.RandomVirtuesRunes.Clear();
                });
            });

            // The grid is indexed [column, row], so GetLength(1) counts rows; a row whose slot
            // column is null or empty is skipped.
            for (int i = 0; i < input.GetLength(1); i++)
            {
                if (input[1, i] != null && input[1, i] != string.Empty)
                {
                    Generate(input, i);
                }
            }

            Debug.LogFormat($"Random Virtues Populated");
        }

        public void Generate(string[,] input, int index)
        {
            // Columns are: 0 character, 1 slot indexes, 2 battle action id, 3 unlocked values, 4
            // marks CantRepeat when it holds any text.
            string battleActionId = input[2, index];
            BattleAction battleAction = battleActionsList.GetBattleAction(battleActionId);
            Debug.Log(battleAction.name);

            CSVUtility.TryParseMultipleValuesCell(input[1, index], out int[] slotIndex, true);
            CSVUtility.TryParseMultipleValuesCell(input[3, index], out int[] unlocked, true);

            // The row's character must be listed and each slot index must exist under it; a failed
            // lookup returns null and the Add below throws.
            RandomVirtuesPoolCharacter virtuesPoolCharacter = GetRandomVirtuesPoolCharacter(input[0, index]);
            for (int i = 0; i < slotIndex.Length; i++)
            {
                DailyRunVirtuesPoolSlotIndex dailyRunVirtuesPoolSlotIndex = GetDailyRunVirtuesPoolSlotIndex(virtuesPoolCharacter, slotIndex[i]);
                int unlockedValue = 0;
                // One unlocked value applies to every slot in the row, while several are paired by
                // position: slots {2,4} with unlocked {1} give 1 to both, and with {1,3} give 1
                // and 3.
                if (unlocked.Length > 1)
                {
                    unlockedValue = unlocked[i];
                }
                else
                {
                    unlockedValue = unlocked.First();
                }

                Rune rune = new Rune(battleActionId, unlockedValue, battleAction, slotIndex[i]);
                dailyRunVirtuesPoolSlotIndex.RandomVirtuesRunes.Add(new RandomVirtuesRune(rune, input[4, index] != string.Empty));
            }
        }

        /// <summary>
        /// Linear search on the exact character name; the first match wins, and null is returned
        /// when there is none.
        /// </summary>
        private RandomVirtuesPoolCharacter GetRandomVirtuesPoolCharacter(string characterName)
        {
            for (int i = 0; i < randomVirtuesPoolCharacter.Length; i++)
            {
                if (randomVirtuesPoolCharacter[i].Character.CharacterName == characterName)
                {
                    return randomVirtuesPoolCharacter[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Linear search on the stored slot index rather than list position; null when absent.
        /// </summary>
        private DailyRunVirtuesPoolSlotIndex GetDailyRunVirtuesPoolSlotIndex(RandomVirtuesPoolCharacter randomVirtuesPoolCharacter, int slotIndex)
        {
            for (int i = 0; i < randomVirtuesPoolCharacter.DailyRunVirtuesPoolSlotIndexes.Count; i++)
            {
                if (randomVirtuesPoolCharacter.DailyRunVirtuesPoolSlotIndexes[i].SlotIndex == slotIndex)
                {
                    return randomVirtuesPoolCharacter.DailyRunVirtuesPoolSlotIndexes[i];
                }
            }

            return null;
        }

        [Button]
        public void SetupVirtues()
        {
            // Number of slots among 1 to 6, besides the move slot, that get a rune in addition to
            // slot 0 and the move slot.
            int amountOfSlotsToAddVirtue = RandomUtilities.RandomIntWithSeed(amountOfSlotsToAddVirtueRange.min, amountOfSlotsToAddVirtueRange.max+1);

            // One of slots 5 or 6 always gets a rune; it is removed from the candidates so the
            // random pick cannot choose it as well.
            int moveSlotIndex = new int[] { 5, 6 }.PickRandom();

            List<int> possibleSlots = new List<int>{1, 2, 3, 4, 5, 6 };
            possibleSlots.Remove(moveSlotIndex);

            // With count 2 and move slot 6 the pick might give {3,1}; adding 6 and 0 then fills
            // four slots.
            List<int> allRandomSlotIndexes = possibleSlots.PickRandom(amountOfSlotsToAddVirtue);
            allRandomSlotIndexes.Add(moveSlotIndex);
            allRandomSlotIndexes.Add(0);

            RandomVirtuesPoolCharacter playerCharacterRuneSelections = GetRandomVirtuesPoolCharacter(playerData.CurrentCharacter.CharacterName);
            // An "Any" entry must exist in the character list; its runes join every character's
            // candidates.
            RandomVirtuesPoolCharacter anyCharacterRuneSelections = GetRandomVirtuesPoolCharacter("Any");

            List<BattleAction> pickedBattleActions = new List<BattleAction>();
            // Slots run 0 to 6, and each slot not chosen gets an empty rune with a null action and
            // its own index.
            Rune[] runes = new Rune[7];
            for (int i = 0; i < runes.Length; i++)
            {
                if (allRandomSlotIndexes.Contains(i))
                {
                    // Both pools need an entry for slot i, since a null lookup makes AddRange
                    // throw.
                    List<RandomVirtuesRune> chosenCharacterRunes = new List<RandomVirtuesRune>();
                    chosenCharacterRunes.AddRange(GetDailyRunVirtuesPoolSlotIndex(playerCharacterRuneSelections, i).RandomVirtuesRunes);
                    chosenCharacterRunes.AddRange(GetDailyRunVirtuesPoolSlotIndex(anyCharacterRuneSelections, i).RandomVirtuesRunes);
                    // A CantRepeat candidate is out once its action has been picked at all; any
                    // other is out once its action has been picked twice. If X filled slot 0, a
                    // CantRepeat X is rejected but a plain X may still appear once more.
                    bool Rejected(RandomVirtuesRune candidate) => (candidate.CantRepeat && pickedBattleActions.Contains(candidate.Rune.BattleAction)) || ContainsTwoOfTheSameBattleActions(pickedBattleActions, candidate.Rune.BattleAction);
                    // If every candidate breaks the rule below, the slot stays empty.
                    if (!chosenCharacterRunes.Exists(candidate => !Rejected(candidate)))
                    {
                        // This path also covers a slot with no candidates, because Exists on an
                        // empty list is false.
                        runes[i] = new Rune("", 0, null, i);
                        continue;
                    }
                    // The Exists check above ensures at least one acceptable entry, which is what
                    // lets the redraw loop end.
                    RandomVirtuesRune rune = chosenCharacterRunes.PickRandom();
                    // Redraws until the rule holds: no repeat for a CantRepeat rune, and no action
                    // three times.
                    while (Rejected(rune))
                    {
                        rune = chosenCharacterRunes.PickRandom();
                    }
                    // Recorded right away so that later slots see this action in their rejection
                    // checks.
                    pickedBattleActions.Add(rune.Rune.BattleAction);
                    runes[i] = rune.Rune;
                }
                else
                {
                    runes[i] = new Rune("", 0, null, i);
                }
            }

            // The whole seven-slot array is handed over, empty runes included.
            playerCurrentRunes.SetRunes(runes);
        }

        /// <summary>
        /// True at exactly two, the highest the count can reach, because a third copy is always
        /// rejected.
        /// </summary>
        private bool ContainsTwoOfTheSameBattleActions(List<BattleAction> pickedBattleActions, BattleAction battleAction)
        {
            int containsAmounts = 0;
            for (int i = 0; i < pickedBattleActions.Count; i++)
            {
                if (pickedBattleActions[i] == battleAction)
                {
                    containsAmounts++;
                }
            }
            return containsAmounts == 2;
        }
    }

    [Serializable]
    public class RandomVirtuesPoolCharacter
    {
        /// <summary>
        /// Matched by CharacterName against the CSV's character column and against "Any".
        /// </summary>
        public Character Character;
        public List<DailyRunVirtuesPoolSlotIndex> DailyRunVirtuesPoolSlotIndexes = new List<DailyRunVirtuesPoolSlotIndex>();
    }

    [Serializable]
    public class DailyRunVirtuesPoolSlotIndex
    {
        /// <summary>
        /// Looked up by value, not by position, so slots may be listed in any order.
        /// </summary>
        public int SlotIndex;
        public List<RandomVirtuesRune> RandomVirtuesRunes = new List<RandomVirtuesRune>();
    }

    [Serializable]
    public class RandomVirtuesRune
    {
        public Rune Rune;
        /// <summary>
        /// Set on import when column 4 of the row is non-empty.
        /// </summary>
        public bool CantRepeat;

        public RandomVirtuesRune(Rune Rune, bool CantRepeat)
        {
            this.Rune = Rune;
            this.CantRepeat = CantRepeat;
        }
    }
}
