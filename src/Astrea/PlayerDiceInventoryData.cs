/*
 * Keeps the player's dice pool as a runtime list of dice-and-amount entries inside a
 * ScriptableObject. A reset fills it from a saved mod starter set when one matches the current
 * character, and otherwise from the character's default items. The queries below expand or sum
 * amounts across entries. Most mutations raise OnDicePoolChange with the new total as a string,
 * while SetInventoryItems raises OnDicePoolChangeNoShake instead and RemoveAfterBattleDice raises
 * nothing. Forging swaps one copy of a die for its new version and counts the forge on PlayerData.
 */
namespace Astrea
{
    using System.Collections.Generic;
    using UnityEngine;
    using GalreNia;
    using GalreNia.Events;
    using NaughtyAttributes;
    [CreateAssetMenu(menuName = "Data/Battle/Dice System/Player Dice Inventory Data")]
      public class PlayerDiceInventoryData : ScriptableObject
      {
        [Header("NameID")]
        [SerializeField] private string poolNameID;

        [Header("Character")]
        [SerializeField] private bool enableCurrentCharacter;
        [ShowIf("enableCurrentCharacter")]
        [SerializeField] private PlayerData playerData;


        [Header("Events")]
        [SerializeField] [HorizontalLine(2f, EColor.Blue)] private StringEvent OnDicePoolChange;
        [SerializeField] private StringEvent OnDicePoolChangeNoShake;
        
        [Header("Status Dice Cattegory")]
        [SerializeField] private DiceTier hexDiceTier;
        
        [Header("Save System")]
        [SerializeField] private SaveSystem saveSystem;
        
        [Header("Runtime Inventory Items")]
        [SerializeField] [HorizontalLine(2f, EColor.Blue)] protected List<InventoryItem> inventoryItems = new List<InventoryItem>();
        
        public string PoolNameID { get { return poolNameID; } }
        public PlayerData PlayerData { get { return playerData; } }
        Character currentCharacter { get { return playerData.CurrentCharacter; } }
        /// <summary>
        /// Empty when the current character is disabled, so a default load then adds nothing.
        /// </summary>
        List<InventoryItem> DefaultInventoryItems { get
        {
          if(!enableCurrentCharacter)
          {
            return new List<InventoryItem>();
          }
        return currentCharacter.CharacterDice.DefaultInventoryItems;
          }
        }
        
        public List<InventoryItem> InventoryItems { get { return inventoryItems; } }

        [Button]
        public void OnResetToStartRunState()
        {
            // Clears first, so with the character disabled the pool ends empty and the event
            // reports 0.
            inventoryItems.Clear();
            if(enableCurrentCharacter == true)
            {
                LoadInventory();
            }
            UpdateDicePoolText();
        }

              void LoadInventory()
              {
                  // Holds the saved set ids; if no save key exists it stays freshly constructed
                  // and modStarterDiceSetInfo stays null, which leads to the default load.
                  SaveSystem.ModStarterDiceSetSave modVirtuesSetInfo = new SaveSystem.ModStarterDiceSetSave();
                
                  CharacterDice.ModStarterDiceSetsInfo modStarterDiceSetInfo = null;
                  if (saveSystem.HasModStarterDiceSetBattleSaveKey(currentCharacter.CharacterName))
                  {
                      modVirtuesSetInfo = saveSystem.LoadModStarterDiceSetBattle(currentCharacter.CharacterName);
                      // A saved set is used only if its published id matches one of the
                      // character's custom lists and its set id matches a set inside that list; a
                      // miss at either step loads the defaults instead.
                      modStarterDiceSetInfo = currentCharacter.CharacterDice.CustomInventoryItemsList.Find(a => a.PublishedId == modVirtuesSetInfo.PublishedId);
                  }

                  if (modStarterDiceSetInfo == null)
                  {
                      LoadDefaultInventory();
                      return;
                  }
                 
                  var starterDiceSetInfo = modStarterDiceSetInfo.StarterDiceSetInfosList.Find(a => a.SetId == modVirtuesSetInfo.SetId);
                  if (starterDiceSetInfo == null)
                  {
                      LoadDefaultInventory();
                      return;
                  }

                  List<InventoryItem> starterInventoryItems = starterDiceSetInfo.inventoryItemList;
                  
                  for (int i = 0; i < starterInventoryItems.Count; i++)
                  {
                      // Entries without a dice are skipped, and each kept entry is copied into a
                      // new InventoryItem so later amount changes don't touch the starter set
                      // data.
                      if (starterInventoryItems[i].dice != null)
                      {
                          inventoryItems.Add(new InventoryItem(starterInventoryItems[i].dice, starterInventoryItems[i].amount));
                      }
                      
                  }
              }

              void LoadDefaultInventory()
              {
                  // DefaultInventoryItems is re-read on each access, and each entry is copied into
                  // a new InventoryItem.
                  for (int i = 0; i < DefaultInventoryItems.Count; i++)
                  {
                      inventoryItems.Add(new InventoryItem(DefaultInventoryItems[i].dice, DefaultInventoryItems[i].amount));
                  }
              }

        public void OnReset()
        {
            UpdateDicePoolText();
        }

        public void RemoveAllStatusDice()
        {
            // Walking backward lets entries be removed without skipping the one that slides into
            // the current index.
            for (int i = inventoryItems.Count - 1; i >= 0; i--)
            {
                // Status dice are those whose tier is hexDiceTier; the same check keeps them out
                // of pool changes in DiceForged.
                if (inventoryItems[i].dice.DiceTier == hexDiceTier)
                {
                    inventoryItems.Remove(inventoryItems[i]);
                }
            }
            UpdateDicePoolText();
        }
        
        public void RemoveAfterBattleDice()
        {
            // Unlike the other removals, this raises no pool change event.
            for (int i = inventoryItems.Count - 1; i >= 0; i--)
            {
                if (inventoryItems[i].dice.RemoveAfterBattle == true)
                {
                    inventoryItems.Remove(inventoryItems[i]);
                }
            }
        }
        
        public void UpdateDicePoolText()
        {
            // Raising is skipped when no event is assigned.
            if (OnDicePoolChange)
            {
                OnDicePoolChange.Raise(GetDicesAmount().ToString());
            }
        }

        public bool HasDice(Dice dice)
        {
            for (int i = 0; i < inventoryItems.Count; i++)
            {
                if (inventoryItems[i].dice == dice)
                {
                    return true;
                }
            }
            return false;
        }

        public List<Dice> GetAllDices()
        {
            List<Dice> dices = new List<Dice>();

            for (int i = 0; i < inventoryItems.Count; i++)
            {
                // Each entry contributes its dice amount times: entries A×2 and B×3 give [A, A, B,
                // B, B].
                for (int j = 0; j < inventoryItems[i].amount; j++)
                {
                    dices.Add(inventoryItems[i].dice);
                }
            }
            return dices;
        }

        public List<Dice> GetAllDiceFromSpecificTier(DiceTier diceTier)
        {
            List<Dice> dices = new List<Dice>();
            for(int i=0; i<inventoryItems.Count; i++)
            {
                InventoryItem item = inventoryItems[i];
                // Same expansion as GetAllDices, filtered by tier: with A×2 in the tier and B×3 in
                // another, the result is [A, A].
                for (int j = 0; j < item.amount; j++)
                {
                    if (item.dice.DiceTier == diceTier)
                    {
                        dices.Add(item.dice);
                    }
                }
            }
            return dices;
        }
        
        public int GetDiceAmountFromSpecificTier(DiceTier diceTier)
        {
            int diceAmount = 0;
            for(int i=0; i<inventoryItems.Count; i++)
            {
                InventoryItem item = inventoryItems[i];
                if (item.dice.DiceTier == diceTier)
                {
                    // Sums amounts, not entries: A×2 and C×4 in the tier give 6.
                    diceAmount += item.amount;
                }
            }
            return diceAmount;
        }

        public List<Dice> GetSpecificDice(string diceName)
        {
            List<Dice> dices = new List<Dice>();
            for (int i = 0; i < inventoryItems.Count; i++)
            {
                InventoryItem item = inventoryItems[i];
                for (int j = 0; j < item.amount; j++)
                {
                    // Names are compared case-insensitively via ToLower, so "Fire" matches a dice
                    // named "FIRE".
                    if (item.dice.DiceName.ToLower() == diceName.ToLower())
                    {
                        dices.Add(item.dice);
                    }
                }
            }
            return dices;
        }
        
        public int GetSpecificDiceAmount(string diceName)
        {
            int diceAmount = 0;
            for (int i = 0; i < inventoryItems.Count; i++)
            {
                InventoryItem item = inventoryItems[i];
                // Counterpart of GetSpecificDice that sums the matching amounts instead of listing
                // copies.
                if (item.dice.DiceName.ToLower() == diceName.ToLower())
                {
                    diceAmount += item.amount;
                }
            }
            return diceAmount;
        }

        public void ClearAllDices()
        {
            inventoryItems.Clear();
            if (OnDicePoolChange)
            {
                // Reports 0 directly, since the list is now empty.
                OnDicePoolChange.Raise(0.ToString());
            }
        }

        public int GetDicesAmount()
        {
            int dicesAmount = 0;
            
            for (int i = 0; i < inventoryItems.Count; i++)
            {
                // Total of all amounts: A×2 and B×3 give 5.
                dicesAmount += inventoryItems[i].amount;
            }
            return dicesAmount;
        }

        public int GetDiceAmount(Dice dice)
        {
            for (int i = 0; i < inventoryItems.Count; i++)
            {
                if (dice == inventoryItems[i].dice)
                {
                    return inventoryItems[i].amount;
                }
            }
            // A dice that isn't in the pool logs an error and returns -1, so callers must treat a
            // negative result as absent.
            Debug.LogError("No Dice with name:" + dice.name + " found");
            return -1;
        }

        public List<DiceTier> GetDifferentDiceTierList()
        {
            List<DiceTier> diceTierList = new List<DiceTier>();
            for (int i = 0; i < inventoryItems.Count; i++)
            {
                InventoryItem item = inventoryItems[i];
                diceTierList.AddIfNotAlreadyOnList(item.dice.DiceTier);
            }
            return diceTierList;
        }

        public void IncreaseDiceAmount(Dice dice, int amount, bool insertAsFirst = false, bool updateDicePoolText = true)
        {
            for (int i = 0; i < inventoryItems.Count; i++)
            {
                // An existing entry only has its amount adjusted; insertAsFirst applies solely
                // when a new entry is created.
                if (dice == inventoryItems[i].dice)
                {
                    UpdateDiceAmount(i, amount, updateDicePoolText);
                    return;
                }
            }
            // Adding an unknown dice is allowed; it logs a warning and creates an entry.
            Debug.LogWarning("No Dice with name:" + dice.name + " found. " +
                "Created new item with name: " + dice.name);
            InventoryItem newInventoryItem = new InventoryItem(dice, amount);
            if (insertAsFirst)
            {
                inventoryItems.Insert(0, newInventoryItem);
            }
            else
            {
                inventoryItems.Add(newInventoryItem);
            }
            
            // The total is raised only if the event is assigned and the caller asked for it.
            if (OnDicePoolChange && updateDicePoolText)
            {
                OnDicePoolChange.Raise(GetDicesAmount().ToString());
            }
        }

        public void DecreaseDiceAmount(Dice dice, int amount, bool updateDicePoolText = true)
        {
            for (int i = 0; i < inventoryItems.Count; i++)
            {
                if (inventoryItems[i].dice == dice)
                {
                    // The amount is subtracted even if it exceeds the stored count.
                    UpdateDiceAmount(i, -amount, updateDicePoolText);
                    // GetDiceAmount finds this same entry, since it is the first with that dice.
                    // The entry is removed only when the new amount is exactly 0: 3 minus 3
                    // removes it, while 3 minus 1 leaves 2.
                    if (GetDiceAmount(dice) == 0)
                    {
                        inventoryItems.Remove(inventoryItems[i]);
                    }

                    return;
                }
            }
            Debug.LogError("No Dice with name: " + dice.name + " found on inventory: " + name);
        }

        public void DiceForged(DiceInstance diceInstance, Dice newOriginalDice)
        {
            // Only dice that are neither status dice nor removed after battle change the pool: one
            // copy of the old original is removed and one of the new original is inserted at the
            // front, raising the event.
            if (diceInstance.Dice.DiceTier != hexDiceTier && diceInstance.Dice.RemoveAfterBattle == false)
            {
                for (int i = 0; i < diceInstance.OriginalDice.GetDiceFaces(false).Length; i++)
                {
                    var newDiceFace = newOriginalDice.GetDiceFaces(false)[i];
                    var oldDiceFace = diceInstance.OriginalDice.GetDiceFaces(false)[i];
                    if (oldDiceFace.KeepChanges == false)
                    {
                        if (oldDiceFace.EnableSecondAction)
                        {
                            newDiceFace = new DiceFace(oldDiceFace.FaceName, oldDiceFace.ActionValue, oldDiceFace.BattleAction, oldDiceFace.SecondActionValue, oldDiceFace.SecondBattleAction);
                        }
                        else
                        {
                            newDiceFace = new DiceFace(oldDiceFace.FaceName, oldDiceFace.ActionValue, oldDiceFace.BattleAction);
                        }
                    }
                }
            
                DecreaseDiceAmount(diceInstance.OriginalDice, 1);
                IncreaseDiceAmount(newOriginalDice, 1,   true, true);
            }

            // A temporary dice passes that flag to its new original, so RemoveAfterBattleDice
            // still clears it later.
            if (diceInstance.Dice.RemoveAfterBattle)
            {
                newOriginalDice.RemoveAfterBattle = true;
            }
            // For every forged instance, whether or not the pool changed, the instance points at
            // the new original and the forge counter increases.
            diceInstance.SetOriginalDice(newOriginalDice);
            playerData.DiceFacesForgedAmount++;
        }

        void UpdateDiceAmount(int i, int amount, bool updateDicePoolText = true)
        {
            // Shared by increase and decrease; callers pass a negative amount to subtract.
            inventoryItems[i].amount += amount;
            if (updateDicePoolText) OnDicePoolChange.Raise(GetDicesAmount().ToString());
        }

        public void SetInventoryItems(List<InventoryItem> inventoryItems)
        {
            this.inventoryItems.Clear();
            for (int i = 0; i < inventoryItems.Count; i++)
            {
               // Copies each entry into a new InventoryItem, so the caller's list entries and this
               // pool don't share item objects.
               this.inventoryItems.Add(new InventoryItem(inventoryItems[i].dice, inventoryItems[i].amount));
            }
            if (OnDicePoolChangeNoShake)
            {
                OnDicePoolChangeNoShake.Raise(GetDicesAmount().ToString());
            }
        }

        [Button]
        public void SortByNameCrescent()
        {
            // Sorts on the lowercased, space-free name the constructor builds, not on the raw
            // DiceName.
            inventoryItems.Sort((itemOne, itemTwo) => itemOne.name.CompareTo(itemTwo.name));
        }

        [Button]
        public void SortByNameDecrescent()
        {
            inventoryItems.Sort((itemOne, itemTwo) => itemTwo.name.CompareTo(itemOne.name));
        }

        [Button]
        public void SortByAmountCrescent()
        {
            // Amount sorts compare counts only; entries with equal amounts have no guaranteed
            // order, since List.Sort is unstable.
            inventoryItems.Sort((itemOne, itemTwo) => itemOne.amount.CompareTo(itemTwo.amount));
        }

        [Button]
        public void SortByAmountDecrescent()
        {
            inventoryItems.Sort((itemOne, itemTwo) => itemTwo.amount.CompareTo(itemOne.amount));
        }
    }

    /// <summary>
    /// Serializable pair of a dice and how many copies of it the pool holds.
    /// </summary>
    [System.Serializable]
    public class InventoryItem
    {
        [HideInInspector] public string name = "";
        public Dice dice;
        public int amount;

        public InventoryItem(Dice dice, int amount)
        {
            // Builds the sort key from DiceName, lowercased with spaces removed: "Fire Die"
            // becomes "firedie".
            name = dice.DiceName.ToLower().Replace(" ", "");
            this.dice = dice;
            this.amount = amount;
        }
    }
}
