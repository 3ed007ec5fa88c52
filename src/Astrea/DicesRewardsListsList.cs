/*
 * A central asset for dice reward pools and compendium discovery.
 * PopulateAnyAndCurrentCharacterUnlockedDiceTierDiceList optionally marks locked dice, then builds
 * two runtime arrays, one for the current character and one for the shared anyCharacter. Each
 * array holds one filtered dice list per entry of diceTiers, copied from that character's
 * DicesRewardsList. The tier queries, GetOriginalDice and the default path of DiceDiscovered read
 * these arrays, so they have to be built first. Discovery is kept both as each PlayerDice's
 * compendium state and as DiscoveredDice, a list of names with "+" and spaces removed that is
 * passed through SaveSystem.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "DicesRewardsListsList", menuName = "Data/Battle/Dice System/DicesRewardsLists Lists")]
    public class DicesRewardsListsList : ScriptableObject
    {
        #region Lists
        
        [Header("Lists")]
        [SerializeField] private DicesRewardsList[] dicesRewardsLists;
        
        #endregion
        
        #region Starter Tier

        /// <summary>
        /// starterTier is left out of the current-character GetAllUnlocked results, and hexTier
        /// makes GetOriginalDice skip the unlocked pools.
        /// </summary>
        [Header("Starter Tier")] 
        [SerializeField] private DiceTier starterTier;
        [SerializeField] private DiceTier hexTier;
        #endregion

        #region Progression System

        [Header("Progression System")]
        [SerializeField] private Character[] characters;
        /// <summary>
        /// This character's reward list supplies the shared pool that is searched when the current
        /// character's pool has no match.
        /// </summary>
        [SerializeField] private Character anyCharacter;
        /// <summary>
        /// The order of this array defines the index of every tier array built here. Each reward
        /// list's DiceTierDiceLists is read by the same index.
        /// </summary>
        [SerializeField] private DiceTier[] diceTiers;
        [SerializeField] private PlayerData playerData;
        [SerializeField] private SaveSystem saveSystem;
        [SerializeField] private AllPlayerDicesList allPlayerDicesList;
        [SerializeField] private GameController gameController;

        [SerializeField] private List<Dice> tutorialDice = new List<Dice>();
        [SerializeField] private List<Dice> hexDice = new List<Dice>();
        [SerializeField] private List<Dice> cantBePickedAsRewardDice = new List<Dice>();
        /// <summary>
        /// Holds normalised names such as "RockPlate". A single entry stands for every tier of that
        /// die. It is read after saveSystem.LoadDiscoveredDice and written before each
        /// SaveDiscoveredDice call.
        /// </summary>
        public List<string> DiscoveredDice = new List<string>();
        #endregion
        
        #region Runtime

        /// <summary>
        /// These runtime pools must be built by
        /// PopulateAnyAndCurrentCharacterUnlockedDiceTierDiceList before any lookup below reads
        /// them.
        /// </summary>
        [Header("Runtime")]
        [SerializeField] private DiceTierDiceList[] currentCharacterUnlockedDiceTierDiceList;
        [SerializeField] private DiceTierDiceList[] anyCharacterUnlockedDiceTierDiceList;

        #endregion

        /// <summary>
        /// Matches by Character reference. A miss logs an error and returns null.
        /// </summary>
        public DicesRewardsList GetDiceRewardsList(Character character)
        {
            for (int i = 0; i < dicesRewardsLists.Length; i++)
            {
                if (dicesRewardsLists[i].Character == character)
                {
                    return dicesRewardsLists[i];
                }
            }
            Debug.LogError("DiceRewardList: " + character.name + "not found");
            return null;
        }

        #region Progression System

        /// <summary>
        /// Lock marking is skipped for daily runs, so the existing compendium states stay as they
        /// are. The daily-run flag also changes the filter in GetCharacterUnlockedDicesRewardsList.
        /// </summary>
        public void PopulateAnyAndCurrentCharacterUnlockedDiceTierDiceList(bool dailyRun = false)
        {
            if (!dailyRun)
            {
                PopulateLockedDice();
            }
            
            // The array is rebuilt from scratch on each call, so earlier pools are replaced rather
            // than added to.
            currentCharacterUnlockedDiceTierDiceList = new DiceTierDiceList[diceTiers.Length];
            for (int i = 0; i < currentCharacterUnlockedDiceTierDiceList.Length; i++)
            {
                currentCharacterUnlockedDiceTierDiceList[i] = new DiceTierDiceList(diceTiers[i]);
            }
            var currentCharacterDiceTierDiceLists = GetCharacterUnlockedDicesRewardsList(playerData.CurrentCharacter, dailyRun);
            for (int i = 0; i < currentCharacterUnlockedDiceTierDiceList.Length; i++)
            {
                // Index i lines up with diceTiers[i], because GetCharacterUnlockedDicesRewardsList
                // builds its result in that same order.
                currentCharacterUnlockedDiceTierDiceList[i].diceList.AddRange(currentCharacterDiceTierDiceLists[i].diceList.Duplicate());
            }

            anyCharacterUnlockedDiceTierDiceList = new DiceTierDiceList[diceTiers.Length];
            for (int i = 0; i < anyCharacterUnlockedDiceTierDiceList.Length; i++)
            {
                anyCharacterUnlockedDiceTierDiceList[i] = new DiceTierDiceList(diceTiers[i]);
            }
            var anyCharacterDiceTierDiceLists = GetCharacterUnlockedDicesRewardsList(anyCharacter, dailyRun);
            for (int i = 0; i < anyCharacterUnlockedDiceTierDiceList.Length; i++)
            {
                anyCharacterUnlockedDiceTierDiceList[i].diceList.AddRange(anyCharacterDiceTierDiceLists[i].diceList.Duplicate());
            }
            
            // This runs after lock marking, so a starter die that was just set to Locked is moved
            // to Discovered again.
            CheckStarterDiceDiscovered();
        }

        /// <summary>
        /// Does nothing in the demo. Otherwise it gathers the locked faces and locked names of
        /// every character and scans every die of every reward list, setting matches to Locked. It
        /// never unlocks a die, so states only move toward Locked here.
        /// </summary>
        public void PopulateLockedDice()
        {
            if (!gameController.IsDemo)
            {
                List<DiceFace> lockedDiceFaces = new List<DiceFace>();
                List<string> lockedDiceNames = new List<string>();
                for (int i = 0; i < characters.Length; i++)
                {
                    lockedDiceFaces.AddRange(characters[i].GetLockedDiceFaces());
                    lockedDiceNames.AddRange(characters[i].GetLockedDiceNames());
                }
                
                //Locked via DiceFace
                for (int i = 0; i < lockedDiceFaces.Count; i++)
                {
                    DiceFace diceFaceToCheck = lockedDiceFaces[i];
                
                    for (int j = 0; j < dicesRewardsLists.Length; j++)
                    {
                        List<Dice> localCurrentCharacterDiceTierLists = dicesRewardsLists[j].GetAllDice(false);
                        for (int k = 0; k < localCurrentCharacterDiceTierLists.Count; k++)
                        {
                            Dice dieToCheck = localCurrentCharacterDiceTierLists[k];
                            // A face matches only against the die's first face, as described in
                            // CheckIfDieHasDiceFace.
                            if (CheckIfDieHasDiceFace(dieToCheck, diceFaceToCheck))
                            {
                                (dieToCheck as PlayerDice).SetCompendiumItemState(CompendiumItemState.Locked);
                            }
                        }
                    }
                }
                
                //Locked via DiceName
                for (int i = 0; i < lockedDiceNames.Count; i++)
                {
                    string diceToCheck = lockedDiceNames[i];
                
                    for (int j = 0; j < dicesRewardsLists.Length; j++)
                    {
                        List<Dice> localCurrentCharacterDiceTierLists = dicesRewardsLists[j].GetAllDice(false);
                        for (int k = 0; k < localCurrentCharacterDiceTierLists.Count; k++)
                        {
                            PlayerDice dieToCheck = localCurrentCharacterDiceTierLists[k] as PlayerDice;
                            // Dice already locked by the face pass are skipped.
                            if (dieToCheck.CompendiumItemState != CompendiumItemState.Locked)
                            {
                                // The die name loses its spaces and "+", while the locked name
                                // loses only its spaces. For example, "Rock Plate++" matches the
                                // locked name "Rock Plate" as "RockPlate". The comparison is
                                // case-sensitive.
                                if (dieToCheck.DiceName.Replace(" ", "").Replace("+", "")
                                    == diceToCheck.Replace(" ", ""))
                                {
                                    dieToCheck.SetCompendiumItemState(CompendiumItemState.Locked);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only the die's first face is compared. The main actions must be equal. A second action
        /// is checked only when the queried face enables one, and then the die's face must also
        /// enable one and it must be equal. For example, a query {A, no second} matches a die face
        /// {A, second B}, but a query {A, second B} does not match {A, no second}.
        /// </summary>
        private bool CheckIfDieHasDiceFace(Dice dice, DiceFace diceFaceToCheck)
        {
            DiceFace dieDiceFace = dice.GetDiceFaces(false).First();
            bool checkMainAction = false;
            bool checkSecondAction = false;

            if (diceFaceToCheck.BattleAction == dieDiceFace.BattleAction)
            {
                checkMainAction = true;
            }
            if (diceFaceToCheck.EnableSecondAction)
            {
                if (dieDiceFace.EnableSecondAction && diceFaceToCheck.SecondBattleAction == dieDiceFace.SecondBattleAction)
                {
                    checkSecondAction = true;
                }
            }
            else
            {
                checkSecondAction = true;
            }

            if (checkMainAction && checkSecondAction)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Builds a fresh per-tier set of lists for one character. The base lists are copied by
        /// index, the mod lists are added wherever their tier reference matches, and filtering
        /// comes last. Mod entries can therefore appear in any order, and several of them can
        /// target one tier.
        /// </summary>
        private DiceTierDiceList[] GetCharacterUnlockedDicesRewardsList(Character character, bool dailyRun)
        {
            DiceTierDiceList[] localCurrentCharacterDiceTierLists = new DiceTierDiceList[diceTiers.Length];
            for (int i = 0; i < localCurrentCharacterDiceTierLists.Length; i++)
            {
                localCurrentCharacterDiceTierLists[i] = new DiceTierDiceList(diceTiers[i]);
            }

            var currentCharacterDiceTierDiceLists = GetDiceRewardsList(character).DiceTierDiceLists;
            for (int i = 0; i < localCurrentCharacterDiceTierLists.Length; i++)
            {
                // The list created by the constructor is replaced by the copy, which keeps
                // RemoveAll below off the reward list's own base list.
                localCurrentCharacterDiceTierLists[i].diceList = currentCharacterDiceTierDiceLists[i].diceList.Duplicate();
            }

            var currentCharacterDiceTierDiceListMods = GetDiceRewardsList(character).DiceTierDiceListsMods;
            for (int i = 0; i < localCurrentCharacterDiceTierLists.Length; i++)
            {
                for (int j = 0; j < currentCharacterDiceTierDiceListMods.Length; j++)
                {
                    if (localCurrentCharacterDiceTierLists[i].tier == currentCharacterDiceTierDiceListMods[j].tier)
                    {
                        // AddRange copies the references into the local list, so the filtering
                        // below leaves the mods list untouched.
                        localCurrentCharacterDiceTierLists[i].diceList.AddRange(currentCharacterDiceTierDiceListMods[j].diceList);
                    }
                }
            }

            //Removing Locked and Mod

            for (int i = 0; i < localCurrentCharacterDiceTierLists.Length; i++)
            {
                // Daily runs drop every Mod die whatever its lock state. Normal runs instead drop
                // dice that are Locked or marked MuteForMod.
                localCurrentCharacterDiceTierLists[i].diceList.RemoveAll(die =>
                {
                    PlayerDice playerDice = die as PlayerDice;
                    if (dailyRun)
                    {
                        return playerDice.Mod;
                    }
                    else
                    {
                        return playerDice.CompendiumItemState == CompendiumItemState.Locked || playerDice.MuteForMod;
                    }
                });
            }

            return localCurrentCharacterDiceTierLists;
        }

        private void CheckStarterDiceDiscovered()
        {
            // Any starter die of the current character that is Undiscovered or Locked is sent to
            // DiceDiscovered with the single-die flag, so its other tiers are not touched. With
            // none, no save happens.
            List<InventoryItem> starterDice = playerData.CurrentCharacter.CharacterDice.DefaultInventoryItems;
            List<Dice> diceToCheck = new List<Dice>();
            for (int i = 0; i < starterDice.Count; i++)
            {
                PlayerDice diceStarter = starterDice[i].dice as PlayerDice;
                if (diceStarter.CompendiumItemState == CompendiumItemState.Undiscovered || diceStarter.CompendiumItemState == CompendiumItemState.Locked)
                {
                    diceToCheck.Add(starterDice[i].dice);
                }
            }

            if (diceToCheck.Count > 0)
            {
                DiceDiscovered(diceToCheck, true);
            }
        }


        /// <summary>
        /// Locked dice keep their state. Every other die becomes Discovered or Undiscovered
        /// depending on whether its normalised name is listed. For example, "Boost" and "Boost+"
        /// both depend on the single entry "Boost".
        /// </summary>
        public void LoadDiscoveredDice()
        {
            saveSystem.LoadDiscoveredDice();
            
            List<Dice> allDice = allPlayerDicesList.dice;
            for (int j = 0; j < allDice.Count; j++)
            {
                PlayerDice die = allDice[j] as PlayerDice;
                
                if (die.CompendiumItemState != CompendiumItemState.Locked)
                {
                    if (DiscoveredDice.Contains(GetDieNameWithoutPlusAndSpaces(die)))
                    {
                        die.SetCompendiumItemState(CompendiumItemState.Discovered);
                    }
                    else
                    {
                        die.SetCompendiumItemState(CompendiumItemState.Undiscovered);
                    }
                }
            }
        }

        public void DiceDiscovered(List<Dice> dice, bool dontGetOtherTiersDiscover = false)
        {
           
            // In the demo nothing is marked, recorded or saved.
            if (gameController.IsDemo)
            {
                return;
            }
                
            List<Dice> dicesToDiscover = new List<Dice>();
            for (int i = 0; i < dice.Count; i++)
            {
                PlayerDice playerDice = dice[i] as PlayerDice;
                if (playerDice.CompendiumItemState != CompendiumItemState.Discovered)
                {
                    // The default path discovers every tier of the same die. It searches the
                    // current character's pools first and uses the anyCharacter pools only when
                    // that search finds nothing. If both are empty, the die itself is not marked,
                    // although its name is still recorded below.
                    if (!dontGetOtherTiersDiscover)
                    {
                        List<Dice> dicesToAdd = GetDiceFromAllTierWithSameDiceType(GetDieNameWithoutPlusAndSpaces(playerDice), currentCharacterUnlockedDiceTierDiceList);
                        if (dicesToAdd.Count == 0)
                        {
                            dicesToAdd = GetDiceFromAllTierWithSameDiceType(GetDieNameWithoutPlusAndSpaces(playerDice),
                                anyCharacterUnlockedDiceTierDiceList);
                        }
                        dicesToDiscover.AddRange(dicesToAdd);
                    }
                    else
                    {
                        dicesToDiscover.Add(playerDice);
                    }


                    // The name is recorded once per die type, whichever tier was discovered.
                    DiscoveredDice.AddIfNotAlreadyOnList(GetDieNameWithoutPlusAndSpaces(playerDice));
                }
            }
            for (int j = 0; j < dicesToDiscover.Count; j++)
            {
                (dicesToDiscover[j] as PlayerDice).SetCompendiumItemState(CompendiumItemState.Discovered);
            }
            
            // Saves on every call, even when every die was already Discovered.
            saveSystem.SaveDiscoveredDice(true);
        }

        private List<Dice> GetDiceFromAllTierWithSameDiceType(string diceTypeName, DiceTierDiceList[] diceTierDiceLists)
        {
            List<Dice> dicesToReturn = new List<Dice>();
            
            for (int i = 0; i < diceTierDiceLists.Length; i++)
            {
                DiceTierDiceList diceTierDiceList = diceTierDiceLists[i];
                for (int j = 0; j < diceTierDiceList.diceList.Count; j++)
                {
                    Dice dice = diceTierDiceList.diceList[j];
                    // Tiers are grouped by normalised name. For example, "Boost", "Boost+" and
                    // "Boost ++" all match "Boost".
                    if (GetDieNameWithoutPlusAndSpaces(dice) == diceTypeName)
                    {
                        dicesToReturn.Add(dice);
                    }
                }
            }

            return dicesToReturn;
        }

        public void DiceFacesDiscovered(DiceFace[] diceFaces)
        {
            List<Dice> dicesToDiscover = new List<Dice>();

            for (int i = 0; i < diceFaces.Length; i++)
            {
                // Searches the full reward lists rather than the filtered runtime pools, so locked
                // or muted dice can be marked too. There is no demo check here. The anyCharacter
                // list is used only when the current character has no die with this face.
                List<Dice> dicesWithDiceFace = GetDiceFromAllTierWithSameDiceFace(diceFaces[i], GetDiceRewardsList(playerData.CurrentCharacter).DiceTierDiceLists);
                if (dicesWithDiceFace.Count == 0)
                {
                    dicesWithDiceFace = GetDiceFromAllTierWithSameDiceFace(diceFaces[i], 
                        GetDiceRewardsList(playerData.AnyCharacter).DiceTierDiceLists);
                }
                dicesToDiscover.AddRange(dicesWithDiceFace);
                // One normalised name is recorded per face, taken from the first matching die.
                DiscoveredDice.Add(GetDieNameWithoutPlusAndSpaces(dicesWithDiceFace.First()));
            }
            for (int i = 0; i < dicesToDiscover.Count; i++)
            {
                (dicesToDiscover[i] as PlayerDice).SetCompendiumItemState(CompendiumItemState.Discovered);
            }
            
            saveSystem.SaveDiscoveredDice(true);
        }

        private List<Dice> GetDiceFromAllTierWithSameDiceFace(DiceFace diceFace, DiceTierDiceList[] diceTierDiceLists)
        {
            List<Dice> dicesToReturn = new List<Dice>();
            
            for (int i = 0; i < diceTierDiceLists.Length; i++)
            {
                List<Dice> diceTierDiceList = diceTierDiceLists[i].diceList;
                for (int j = 0; j < diceTierDiceList.Count; j++)
                {
                    Dice dice = diceTierDiceList[j];
                    if (CheckIfDieHasDiceFace(dice, diceFace))
                    {
                        dicesToReturn.Add(dice);
                    }
                }
            }

            return dicesToReturn;
        }

        private string GetDieNameWithoutPlusAndSpaces(Dice die)
        {
            // For example, "Rock Plate+" becomes "RockPlate". This is the key used both in
            // DiscoveredDice and for grouping tiers.
            return die.DiceName.Replace("+", "").Replace(" ", "");
        }

        public void SetAllDiceToDiscovered()
        {
            // The list is rebuilt from every die, ending with one entry per normalised name.
            // Locked dice also become Discovered.
            DiscoveredDice.Clear();
            List<Dice> allDice = allPlayerDicesList.dice;
            for (int j = 0; j < allDice.Count; j++)
            {
                PlayerDice die = allDice[j] as PlayerDice;
                die.SetCompendiumItemState(CompendiumItemState.Discovered);
                DiscoveredDice.AddIfNotAlreadyOnList(GetDieNameWithoutPlusAndSpaces(die));
            }
            saveSystem.SaveDiscoveredDice(true);
        }

        public void SetAllDiceToUndiscoveredOrLocked()
        {
            // The order matters. Everything is reset to Undiscovered first, then
            // PopulateLockedDice applies Locked again, except in the demo, before the names are
            // cleared and saved.
            SetAllDiceToUndiscovered();
            PopulateLockedDice();
            DiscoveredDice.Clear();
            saveSystem.SaveDiscoveredDice(true);
        }

        /// <summary>
        /// Changes only the compendium states, leaving DiscoveredDice unchanged and saving nothing.
        /// </summary>
        public void SetAllDiceToUndiscovered()
        {
            List<Dice> allDice = allPlayerDicesList.dice;
            for (int j = 0; j < allDice.Count; j++)
            {
                PlayerDice die = allDice[j] as PlayerDice;
                die.SetCompendiumItemState(CompendiumItemState.Undiscovered);
            }
        }

#endregion

        #region Character Unlocked Die Tier Dice List

        /// <summary>
        /// Matches by tier reference. It returns null when the tier is not among diceTiers.
        /// </summary>
        public DiceTierDiceList GetCurrentCharacterUnlockedDiceTierDiceList(DiceTier diceTier)
        {
            for (int i = 0; i < currentCharacterUnlockedDiceTierDiceList.Length; i++)
            {
                if (currentCharacterUnlockedDiceTierDiceList[i].tier == diceTier)
                {
                    return currentCharacterUnlockedDiceTierDiceList[i];
                }
            }

            return null;
        }

        public DiceTierDiceList GetAnyCharacterUnlockedDiceTierDiceList(DiceTier diceTier)
        {
            for (int i = 0; i < anyCharacterUnlockedDiceTierDiceList.Length; i++)
            {
                if (anyCharacterUnlockedDiceTierDiceList[i].tier == diceTier)
                {
                    return anyCharacterUnlockedDiceTierDiceList[i];
                }
            }

            return null;
        }

        public List<Dice> GetAllUnlockedDiceButTierCurrentCharacter(DiceTier diceTier)
        {
            List<Dice> toReturn = new List<Dice>();

            for (int i = 0; i < currentCharacterUnlockedDiceTierDiceList.Length; i++)
            {
                // The starter tier and the given tier are both left out, while the anyCharacter
                // variant below leaves out only the given tier. The new list holds the same Dice
                // references as the pools.
                if (currentCharacterUnlockedDiceTierDiceList[i].tier != starterTier && currentCharacterUnlockedDiceTierDiceList[i].tier != diceTier)
                {
                    toReturn.AddRange(currentCharacterUnlockedDiceTierDiceList[i].diceList);
                }
            }

            return toReturn;
        }
        
        public List<Dice> GetAllUnlockedDiceButTierAnyCharacter(DiceTier diceTier)
        {
            List<Dice> toReturn = new List<Dice>();

            for (int i = 0; i < anyCharacterUnlockedDiceTierDiceList.Length; i++)
            {
                if (anyCharacterUnlockedDiceTierDiceList[i].tier != diceTier)
                {
                    toReturn.AddRange(anyCharacterUnlockedDiceTierDiceList[i].diceList);
                }
            }

            return toReturn;
        }

        public List<Dice> GetAllUnlockedDiceCurrentCharacter()
        {
            List<Dice> toReturn = new List<Dice>();

            for (int i = 0; i < currentCharacterUnlockedDiceTierDiceList.Length; i++)
            {
                // Every tier except the starter tier is included.
                if (currentCharacterUnlockedDiceTierDiceList[i].tier != starterTier)
                {
                    toReturn.AddRange(currentCharacterUnlockedDiceTierDiceList[i].diceList);
                }
            }

            return toReturn;
        }

        public List<Dice> GetAllUnlockedDiceAnyCharacter()
        {
            List<Dice> toReturn = new List<Dice>();

            for (int i = 0; i < anyCharacterUnlockedDiceTierDiceList.Length; i++)
            {
                toReturn.AddRange(anyCharacterUnlockedDiceTierDiceList[i].diceList);
            }

            return toReturn;
        }

        public Dice GetOriginalDice(Dice dice)
        {
            // A runtime instance is mapped back to its asset by lowercase name. Unity's
            // Instantiate adds "(Clone)", so "Boost(Clone)" is looked up as "boost".
            string diceName = dice.name.Replace("(Clone)", "").ToLower();

            // For non-hex dice, the unlocked pools for the die's tier are searched first, current
            // character before anyCharacter. Dice removed from those pools because they are locked
            // or muted can only be found through the tutorialDice, hexDice or
            // cantBePickedAsRewardDice lists that follow. A complete miss logs a warning and
            // returns null.
            if (dice.DiceTier != hexTier)
            {
                List<Dice> currentCharacterUnlockedDiceTierDiceListOfTier =
                    GetCurrentCharacterUnlockedDiceTierDiceList(dice.DiceTier).diceList;
                for (int i = 0; i < currentCharacterUnlockedDiceTierDiceListOfTier.Count; i++)
                {
                    Dice diceToCheck = currentCharacterUnlockedDiceTierDiceListOfTier[i];
                    if (diceName == diceToCheck.name.ToLower())
                    {
                        return diceToCheck;
                    }
                }

                List<Dice> anyCharacterUnlockedDiceTierDiceListOfTier =
                    GetAnyCharacterUnlockedDiceTierDiceList(dice.DiceTier).diceList;
                for (int i = 0; i < anyCharacterUnlockedDiceTierDiceListOfTier.Count; i++)
                {
                    Dice diceToCheck = anyCharacterUnlockedDiceTierDiceListOfTier[i];
                    if (diceName == diceToCheck.name.ToLower())
                    {
                        return diceToCheck;
                    }
                }
            }

            //when not found it means that we are in the demo, so we check dice from demo
            for (int i = 0; i < tutorialDice.Count; i++)
            {
                var diceToCheck = tutorialDice[i];
                if (diceName == diceToCheck.name.ToLower())
                {
                    return diceToCheck;
                }
            }

            //If still not found means that is a Hex dice
            for (int i = 0; i < hexDice.Count; i++)
            {
                var diceToCheck = hexDice[i];
                if (diceName == diceToCheck.name.ToLower())
                {
                    return diceToCheck;
                }
            }
            
            //If still not found check the dice that can't be picked as reward
            for (int i = 0; i < cantBePickedAsRewardDice.Count; i++)
            {
                var diceToCheck = cantBePickedAsRewardDice[i];
                if (diceName == diceToCheck.name.ToLower())
                {
                    return diceToCheck;
                }
            }

            Debug.LogWarning("No dice with name:" + dice.name + " found");
            return null;
        }

        #endregion
        
        #region Mods

        /// <summary>
        /// Passes the same mod dice to every reward list. The runtime pools only pick up
        /// DiceTierDiceListsMods when PopulateAnyAndCurrentCharacterUnlockedDiceTierDiceList next
        /// rebuilds them.
        /// </summary>
        public void PopulateDiceTierDiceListsMods(List<PlayerDice> diceMods)
        {
            for (int i = 0; i < dicesRewardsLists.Length; i++)
            {
                dicesRewardsLists[i].PopulateDiceTierDiceListsMods(diceMods);
            }
        }

        /// <summary>
        /// Passes diceTiers, the same tier order that is used to build the pools.
        /// </summary>
        public void ClearDiceTierDiceListsMods()
        {
            for (int i = 0; i < dicesRewardsLists.Length; i++)
            {
                dicesRewardsLists[i].ClearDiceTierDiceListsMods(diceTiers);
            }
        }

        #endregion
    }
}
