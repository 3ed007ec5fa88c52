/*
 * Central registry over every character's OmensList. It builds the per-tier pool of blessings the
 * current character can get this run, merging that character's unlocked omens with the shared
 * any-character list and filtering by run type and character level. It also keeps compendium
 * state: it locks omens per character, loads and saves discovered names through the save system,
 * and counts discovered and total blessings. Building the pool calls PopulateLockedOmenDatas
 * first, because the Locked state it sets is what the per-character collection skips.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "OmensListsList", menuName = "Data/Battle/Omens System/Omen Data/OmensList Lists")]
    public class OmensListsList : ScriptableObject
    {
        /// <summary>
        /// Searched in array order; the first list that resolves a name or owns a character wins.
        /// </summary>
        [Header("Lists")]
        [SerializeField] OmensList[] omensLists;

        [Header("Progression System")]
        [SerializeField] Character[] characters;

        /// <summary>
        /// Its list is merged into every character's pool.
        /// </summary>
        [SerializeField] Character anyCharacter;
        /// <summary>
        /// These two are compared against the current character to withhold specific omens below
        /// level 2.
        /// </summary>
        [SerializeField] Character moonieCharacter;
        [SerializeField] Character cellariusCharacter;

        /// <summary>
        /// Pairs one tier with the omens of that tier; built fresh on each populate call.
        /// </summary>
        [System.Serializable]
        public class OmenTierOmenDataList
        {
            public OmenTier omenTier;
            public List<OmenData> omenDatas = new List<OmenData>();

            public OmenTierOmenDataList(OmenTier omenTier)
            {
                this.omenTier = omenTier;
            }
        }

        [SerializeField] PlayerData playerData;
        [SerializeField] OmenTier[] omenTiers;
        [SerializeField] SaveSystem saveSystem;
        [SerializeField] GameController gameController;

        /// <summary>
        /// Result of the last PopulateCurrentCharacterUnlockedOmenTierOmenDatas call, one entry per
        /// omenTiers element in the same order.
        /// </summary>
        [Header("Runtime")]
        [SerializeField] OmenTierOmenDataList[] currentCharacterUnlockedOmenTierOmenDatas;

        public OmenTierOmenDataList[] CurrentCharacterUnlockedOmenTierOmenDatas { get => currentCharacterUnlockedOmenTierOmenDatas; }
        /// <summary>
        /// Linear search by tier reference; returns null if the tier was not in omenTiers when the
        /// array was last built.
        /// </summary>
        public OmenTierOmenDataList GetCurrentCharacterUnlockedOmenTierOmenDataList(OmenTier omenTier)
        {
            for(int i = 0; i < currentCharacterUnlockedOmenTierOmenDatas.Length; i++)
            {
                if(currentCharacterUnlockedOmenTierOmenDatas[i].omenTier == omenTier) 
                { 
                    return currentCharacterUnlockedOmenTierOmenDatas[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Order: lock omens, collect current and any-character tiers, merge by index, strip
        /// mod-muted omens outside daily runs, then strip level-gated omens. Merging by index works
        /// because both collections and the result are built from omenTiers in the same order. An
        /// omen present in both source lists is added twice.
        /// </summary>
        public void PopulateCurrentCharacterUnlockedOmenTierOmenDatas(bool isDailyRun = false)
        {
            PopulateLockedOmenDatas();

            OmenTierOmenDataList[] currentCharacterOmenTierOmenDatas = GetCharacterUnlockedOmenTierOmenDatas(playerData.CurrentCharacter, isDailyRun);
            OmenTierOmenDataList[] anyCharacterOmenTierOmenDatas = GetCharacterUnlockedOmenTierOmenDatas(anyCharacter, isDailyRun);

            currentCharacterUnlockedOmenTierOmenDatas = new OmenTierOmenDataList[omenTiers.Length];
            for (int i = 0; i < currentCharacterUnlockedOmenTierOmenDatas.Length; i++)
            {
                currentCharacterUnlockedOmenTierOmenDatas[i] = new OmenTierOmenDataList(omenTiers[i]);
            }

            for (int i = 0; i < currentCharacterUnlockedOmenTierOmenDatas.Length; i++)
            {
                currentCharacterUnlockedOmenTierOmenDatas[i].omenDatas.AddRange(currentCharacterOmenTierOmenDatas[i].omenDatas.Duplicate());
                currentCharacterUnlockedOmenTierOmenDatas[i].omenDatas.AddRange(anyCharacterOmenTierOmenDatas[i].omenDatas.Duplicate());
            }

            for (int i = 0; i < currentCharacterUnlockedOmenTierOmenDatas.Length; i++)
            {
                for (int j = 0; j < currentCharacterUnlockedOmenTierOmenDatas[i].omenDatas.Count; j++)
                {
                    // Removes omens flagged MuteForMod unless this is a daily run; in a daily run
                    // the predicate is always false.
                    currentCharacterUnlockedOmenTierOmenDatas[i].omenDatas.RemoveAll(omen => (isDailyRun == false && omen.MuteForMod == true) );
                }
            }

            if (isDailyRun == false)
            {
                // Example: the moonie character at level 1 loses DaydreamsMask and QuanticFungus;
                // the cellarius character at level 1 loses those plus CondemnedReliquary from the
                // next block; at level 2 or higher neither block applies.
                if((playerData.CurrentCharacter == moonieCharacter && moonieCharacter.GetCharacterLevel() < 2) ||
                   (playerData.CurrentCharacter == cellariusCharacter && cellariusCharacter.GetCharacterLevel() < 2))
                {
                    for (int i = 0; i < currentCharacterUnlockedOmenTierOmenDatas.Length; i++)
                    {
                        for (int j = 0; j < currentCharacterUnlockedOmenTierOmenDatas[i].omenDatas.Count; j++)
                        {
                            currentCharacterUnlockedOmenTierOmenDatas[i].omenDatas.RemoveAll(omen => 
                                    omen.OmenID == "DaydreamsMask" || 
                                    omen.OmenID == "QuanticFungus" 
                            );
                        }
                    }
                }

                if((playerData.CurrentCharacter == cellariusCharacter && cellariusCharacter.GetCharacterLevel() < 2))
                {
                    for (int i = 0; i < currentCharacterUnlockedOmenTierOmenDatas.Length; i++)
                    {
                        for (int j = 0; j < currentCharacterUnlockedOmenTierOmenDatas[i].omenDatas.Count; j++)
                        {
                            currentCharacterUnlockedOmenTierOmenDatas[i].omenDatas.RemoveAll(omen => omen.OmenID == "CondemnedReliquary");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Marks every omen that each character in characters reports as locked with the Locked
        /// state; in a demo build it does nothing, leaving states as they are.
        /// </summary>
        public void PopulateLockedOmenDatas()
        {
            if (gameController.IsDemo == false)
            {
                List<OmenData> allBlessings = new List<OmenData>();
                for (int i = 0; i < characters.Length; i++)
                {
                    allBlessings.AddRange(characters[i].GetLockedOmenDatas());
                }

                for (int i = 0; i < allBlessings.Count; i++)
                {
                    allBlessings[i].SetCompendiumItemState(CompendiumItemState.Locked);
                }
            }
        }

        /// <summary>
        /// For each tier, scans the character's whole omen list and keeps omens of that tier. It
        /// skips Locked ones unless it is a daily run, and skips demo-muted ones in a demo. Omens
        /// whose tier is not in omenTiers land in no entry. Example: with tiers A and B and omens
        /// a1, b1, b2 where b2 is Locked, a normal run yields A:[a1], B:[b1].
        /// </summary>
        OmenTierOmenDataList[] GetCharacterUnlockedOmenTierOmenDatas(Character character, bool isDailyRun)
        {
            OmenTierOmenDataList[] omenTierOmenDatasList = new OmenTierOmenDataList[omenTiers.Length];
            for (int i = 0; i < omenTierOmenDatasList.Length; i++)
            {
                omenTierOmenDatasList[i] = new OmenTierOmenDataList(omenTiers[i]);
            }

            List<OmenData> omenDatas = GetOmensList(character).OmenDatas.Duplicate();

            for (int i = 0; i < omenTierOmenDatasList.Length; i++)
            {
                for (int j = 0; j < omenDatas.Count; j++)
                {
                    OmenData omenData = omenDatas[j];

                    if (isDailyRun == false && omenData.CompendiumItemState == CompendiumItemState.Locked) continue;
                    if (gameController.IsDemo == true && omenData.MuteForDemo == true) continue;
                    
                    if (omenData.OmenTier == omenTierOmenDatasList[i].omenTier)
                    {
                        omenTierOmenDatasList[i].omenDatas.Add(omenData);
                    }
                }
            }
            return omenTierOmenDatasList;
        }

        /// <summary>
        /// Asks each OmensList in order; lists that miss log their own warning before a later list
        /// may still match. Returns null with one more warning if none match.
        /// </summary>
        public OmenData GetOmenData(string omenName)
        {
            OmenData omenData = null;
            for (int i = 0; i < omensLists.Length; i++)
            {
                omenData = omensLists[i].GetOmenData(omenName);
                if(omenData != null) 
                {
                    return omenData;
                }
            }
            Debug.LogWarning("Omen: "+omenName +" not found");
            return omenData;
        }

        public OmensList[] GetAllOmensList()
        {
            return omensLists;
        }

        /// <summary>
        /// Matches by character reference; logs an error and returns null when no list belongs to
        /// the character.
        /// </summary>
        public OmensList GetOmensList(Character character)
        {
            for (int i = 0; i < omensLists.Length; i++)
            {
                if(omensLists[i].Character == character) { return omensLists[i]; }
            }
            Debug.LogError("OmensLists: "+character.name+"not found");
            return null;
        }

        /// <summary>
        /// Names added here by the discovery methods; cleared on full reset.
        /// </summary>
        public List<string> DiscoveredBlessings = new List<string>();

        /// <summary>
        /// After the save system load call, rewrites the state of every non-Locked omen: Discovered
        /// when its name is in DiscoveredBlessings, else Undiscovered. Locked omens are left
        /// untouched.
        /// </summary>
        public void LoadDiscoveredBlessings()
        {
            saveSystem.LoadDiscoveredBlessings();

            List<OmenData> omenDatas = new List<OmenData>();
            for (int i = 0; i < omensLists.Length; i++)
            {
                omenDatas.AddRange(omensLists[i].OmenDatas);
            }

            for (int i = 0; i < omenDatas.Count; i++)
            {
                if (omenDatas[i].CompendiumItemState == CompendiumItemState.Locked) { continue; }

                // Two renamed assets also count as discovered when only their older name was
                // recorded.
                if (DiscoveredBlessings.Contains(omenDatas[i].name) ||
                    (omenDatas[i].name == "BehenianHourglassOmenData" && DiscoveredBlessings.Contains("BehenianChakramOmenData")) ||
                    (omenDatas[i].name == "VacuumWingsOmenData" && DiscoveredBlessings.Contains("VacuumsWingsOmenData")))
                {
                    omenDatas[i].SetCompendiumItemState(CompendiumItemState.Discovered);
                }
                else
                {
                    omenDatas[i].SetCompendiumItemState(CompendiumItemState.Undiscovered);
                }
            }
        }

        /// <summary>
        /// Does nothing in a demo. Only omens not yet Discovered are marked and have their name
        /// appended, so already-discovered omens add no duplicate names. The save call runs once
        /// even if nothing changed.
        /// </summary>
        public void BlessingsDiscovered(List<OmenData> omenDatas)
        {
            if (gameController.IsDemo == true) return;
                
            for (int i = 0; i < omenDatas.Count; i++)
            {
                if(omenDatas[i].CompendiumItemState != CompendiumItemState.Discovered) 
                {
                    omenDatas[i].SetCompendiumItemState(CompendiumItemState.Discovered);
                    DiscoveredBlessings.Add(omenDatas[i].name);
                }                
            }
            saveSystem.SaveDiscoveredBlessings();

        }

        /// <summary>
        /// Single-omen form of BlessingsDiscovered; it saves on every non-demo call.
        /// </summary>
        public void BlessingDiscovered(OmenData omenData)
        {
            if (gameController.IsDemo == true) return;

            if (omenData.CompendiumItemState != CompendiumItemState.Discovered)
            {
                omenData.SetCompendiumItemState(CompendiumItemState.Discovered);
                DiscoveredBlessings.Add(omenData.name);
            }
            saveSystem.SaveDiscoveredBlessings();
        }

        /// <summary>
        /// Goes through BlessingsDiscovered, so in a demo this changes nothing.
        /// </summary>
        public void SetAllBlessingsToDiscovered()
        {
            List<OmenData> omenDatas = new List<OmenData>();
            OmensList[] omensLists = GetAllOmensList();
            for (int i = 0; i < omensLists.Length; i++)
            {
                omenDatas.AddRange(omensLists[i].OmenDatas);
            }
            BlessingsDiscovered(omenDatas);
        }

        /// <summary>
        /// Sets all to Undiscovered first, then re-applies Locked, so locked omens end Locked; in a
        /// demo nothing is re-locked. Then clears the name list and saves.
        /// </summary>
        public void SetAllBlessingsToUndiscoveredOrLocked()
        {
            SetAllBlessingsToUndiscovered();
            PopulateLockedOmenDatas();

            DiscoveredBlessings.Clear();
            saveSystem.SaveDiscoveredBlessings();
        }

        public void SetAllBlessingsToUndiscovered()
        {
            OmensList[] omensLists = GetAllOmensList();
            foreach (OmensList omensList in omensLists)
            {
                List<OmenData> omenDatas = omensList.OmenDatas;
                for (int i = 0; i < omenDatas.Count; i++)
                {
                    omenDatas[i].SetCompendiumItemState(CompendiumItemState.Undiscovered);
                }
            }
        }

        /// <summary>
        /// Counts Discovered omens over every list; returned as float, as is the total below.
        /// </summary>
        public float GetBlessingsDiscoveredAmount()
        {
            float amount = 0;
            for (int i = 0; i < omensLists.Length; i++)
            {
                List<OmenData> omenDatas = omensLists[i].OmenDatas;
                for (int j = 0; j < omenDatas.Count; j++)
                {
                    if (omenDatas[j].CompendiumItemState == CompendiumItemState.Discovered)
                    {
                        amount++;
                    }
                }
            }
            return amount;
        }

        /// <summary>
        /// Counts all omens regardless of state, Locked included.
        /// </summary>
        public float GetBlessingsTotal()
        {
            float total = 0;
            for (int i = 0; i < omensLists.Length; i++)
            {
                total += omensLists[i].OmenDatas.Count;
            }
            return total;
        }

        /// <summary>
        /// Same count restricted to one character's list; a character without a list makes
        /// GetOmensList return null.
        /// </summary>
        public float GetCharacterBlessingsDiscoveredAmount(Character character)
        {
            float amount = 0;
            List<OmenData> omenDatas = GetOmensList(character).OmenDatas;
            for (int j = 0; j < omenDatas.Count; j++)
            {
                if (omenDatas[j].CompendiumItemState == CompendiumItemState.Discovered)
                {
                    amount++;
                }
            }
            return amount;
        }
    }
}
